/*
 * Requests for the consume endpoints. Callers set the public fields, then GetURL gives the
 * relative endpoint path and GetRequestData builds a new Hashtable of form fields from those
 * fields. GetResponseInstance returns the same-named ToClient reply that will parse the answer.
 * Revival does not override GetRequestData, so it sends the base table with one empty entry.
 */
using System.Collections;
using UnityEngine;
using Stores;

namespace WebProtocol.ToServer
{
	public class PurchaseIOS : Request
	{
        private const string _url = "consume/purchase.php";

        
        public string product_id;
        public string receipt;
        public PurchaseIOS() { }

        override public string GetURL()
        {
            return _url;
        }

        override public Hashtable GetRequestData()
        {
            Hashtable retValue = new Hashtable();

            // The platform is sent as the integer value of the enum returned by
            // OperationSystem.GetOperationSystemType().
            retValue.Add("os", (int)OperationSystem.GetOperationSystemType());
            retValue.Add("product_id", product_id);
            retValue.Add("receipt", receipt);
            return retValue;
        }
        
        override public object GetResponseInstance()
        {
            return new ToClient.PurchaseIOS();
        }
	}
	
	public class PurchaseAndroid : Request
	{
        /// <summary>
        /// Uses the same endpoint as the iOS purchase. The two differ in their fields: signed_data
        /// and signature here, receipt there.
        /// </summary>
        private const string _url = "consume/purchase.php";
        
        public string product_id;
        public string signed_data;
        public string signature;
        public PurchaseAndroid() { }

        override public string GetURL()
        {
            return _url;
        }

        override public Hashtable GetRequestData()
        {
            Hashtable retValue = new Hashtable();

            retValue.Add("os", (int)OperationSystem.GetOperationSystemType());
            retValue.Add("product_id", product_id);
            retValue.Add("signed_data", signed_data);
            retValue.Add("signature", signature);
            return retValue;
        }
        
        override public object GetResponseInstance()
        {
            return new ToClient.PurchaseAndroid();
        }
	}

	public class Exchange : Request
	{
        private const string _url = "consume/exchange.php";

        /// <summary>
        /// The member names are the values sent to the server, so renaming or reordering a member
        /// changes what is sent.
        /// </summary>
        public enum ExchangeType
        {
        	g1, g2, g3, g4, g5, g6,
        	b1, b2, b3, b4, b5, b6,
        }
        public ExchangeType type;
        
        public Exchange() { }

        override public string GetURL()
        {
            return _url;
        }

        override public Hashtable GetRequestData()
        {
            Hashtable retValue = new Hashtable();

            // The enum name is sent rather than its number, so type g3 sends "g3".
            retValue.Add("exchange_type", type.ToString());
            return retValue;
        }
        
        override public object GetResponseInstance()
        {
            return new ToClient.Exchange();
        }
	}

	public class BuyWeapon : Request
	{
        private const string _url = "consume/buy_weapon.php";

        public int character_idx = 1;		//	1:amos, 2:andra
        public int weapon_idx = 1;			//	1-10 index
        public int upgrade = 0;				//	1 is upgrade
        public BuyWeapon() { }

        override public string GetURL()
        {
            return _url;
        }

        override public Hashtable GetRequestData()
        {
            Hashtable retValue = new Hashtable();

            retValue.Add("character_idx", character_idx);
            retValue.Add("weapon_idx", weapon_idx);
            // Sent as a plain integer, so any value other than 0 or 1 also reaches the server
            // unchanged.
            retValue.Add("upgrade", upgrade);
            return retValue;
        }
        
        override public object GetResponseInstance()
        {
            return new ToClient.BuyWeapon();
        }
	}

	
	public class BuyAngel : Request
	{
        private const string _url = "consume/buy_angel.php";

        public int angel_idx = 1;			//	1-10 index
        public int upgrade = 0;				//	1 is upgrade
        public BuyAngel() { }

        override public string GetURL()
        {
            return _url;
        }

        override public Hashtable GetRequestData()
        {
            Hashtable retValue = new Hashtable();

            // Hashtable.Add throws on a duplicate key, so each key is added exactly once per call.
            retValue.Add("angel_idx", angel_idx);
            retValue.Add("upgrade", upgrade);
            return retValue;
        }
        
        override public object GetResponseInstance()
        {
            return new ToClient.BuyAngel();
        }
	}

	
	public class BuySundries : Request
	{
        private const string _url = "consume/buy_sundries.php";

        public int sundries_idx = 1;			//	1-? index
        public int upgrade = 0;				//	1 is upgrade
        public BuySundries() { }

        override public string GetURL()
        {
            return _url;
        }

        override public Hashtable GetRequestData()
        {
            Hashtable retValue = new Hashtable();

            // Each call builds a new table, so changing fields between calls changes only later
            // requests.
            retValue.Add("sundries_idx", sundries_idx);
            retValue.Add("upgrade", upgrade);
            return retValue;
        }
        
        override public object GetResponseInstance()
        {
            return new ToClient.BuySundries();
        }
	}
	
	public class BuySkill : Request
	{
        private const string _url = "consume/buy_skill.php";

        public int character_idx = 1;		//	1:amos, 2:andra
        public int skill_idx = 1;			//	1-3 index
        public int atk;
        public int spatk;
        public BuySkill() { }

        override public string GetURL()
        {
            return _url;
        }

        override public Hashtable GetRequestData()
        {
            Hashtable retValue = new Hashtable();

            retValue.Add("character_idx", character_idx);
            retValue.Add("skill_idx", skill_idx);
            // Only character_idx and skill_idx go into the form data.
            return retValue;
        }
        
        override public object GetResponseInstance()
        {
            return new ToClient.BuySkill();
        }
	}

    public class BuySkin : Request
    {
        private const string _url = "consume/buy_skin.php";

        public int character_idx = 1;		//	1:amos, 2:andra
        /// <summary>
        /// skin_idx picks the part being bought.
        /// </summary>
        public int skin_idx = 1;			// 1:body, 2:weapon

        public int amos_index = 1;
        public int amos_progress = 0;

        public int andra_index = 2;
        public int andra_progress = 0;

        /// <summary>
        /// The shared progress value is sent alongside the per-character index and progress pairs
        /// below.
        /// </summary>
        public int progress = 0;

        public BuySkin() { }

        override public string GetURL()
        {
            return _url;
        }

        override public Hashtable GetRequestData()
        {
            Hashtable retValue = new Hashtable();

            // The defaults send amos_index 1 and andra_index 2, which match the character_idx
            // values 1 and 2.
            retValue.Add("character_idx", character_idx);
            retValue.Add("skin_idx", skin_idx);
            retValue.Add("progress", progress);

            retValue.Add("amos_index", amos_index);
            retValue.Add("amos_progress", amos_progress);

            retValue.Add("andra_index", andra_index);
            retValue.Add("andra_progress", andra_progress);

            return retValue;
        }

        override public object GetResponseInstance()
        {
            return new ToClient.BuySkin();
        }
    }

	
	public class BuyDungeon : Request
	{
        private const string _url = "consume/buy_stage.php";

        /// <summary>
        /// The level is sent under the key stage_level to the buy_stage endpoint.
        /// </summary>
        public int stage_level;				//	1-3 index
        public BuyDungeon() { }

        override public string GetURL()
        {
            return _url;
        }

        override public Hashtable GetRequestData()
        {
            Hashtable retValue = new Hashtable();

            retValue.Add("stage_level", stage_level);
            return retValue;
        }
        
        override public object GetResponseInstance()
        {
            return new ToClient.BuyDungeon();
        }
	}

    /// <summary>
    /// Without a GetRequestData override, this sends the base table with one entry whose key and
    /// value are empty strings.
    /// </summary>
    public class Revival : Request
    {
        private const string _url = "consume/revival.php";

        public Revival() { }

        override public string GetURL()
        {
            return _url;
        }

        override public object GetResponseInstance()
        {
            return new ToClient.Revival();
        }
    }
}
