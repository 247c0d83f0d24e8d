/*
 * Reply types for the purchase, exchange, shop and revival requests. Each one overrides
 * ReceiveResponse with an empty body, so the reply text is ignored. Callers still get each
 * instance from the matching ToServer request's GetResponseInstance, and the code and message
 * fields keep their defaults unless code elsewhere sets them.
 */
using UnityEngine;
using SimpleJSON;

namespace WebProtocol.ToClient
{
    /// <summary>
    /// Created by ToServer.PurchaseIOS.GetResponseInstance.
    /// </summary>
    public class PurchaseIOS : Response
    {
        public PurchaseIOS() { }

        override public void ReceiveResponse(string response)
        {
        }
    }
    
    /// <summary>
    /// Created by ToServer.PurchaseAndroid.GetResponseInstance. It shares the purchase endpoint
    /// with the iOS request.
    /// </summary>
    public class PurchaseAndroid : Response
    {
        public PurchaseAndroid() { }

        override public void ReceiveResponse(string response)
        {
        }
    }

    /// <summary>
    /// The reply to an exchange_type request, and nothing in it is read.
    /// </summary>
    public class Exchange : Response
    {
        public Exchange() { }

        override public void ReceiveResponse(string response)
        {
        }
    }
    
    public class BuyWeapon : Response
    {
        public BuyWeapon() { }

        override public void ReceiveResponse(string response)
        {
        }
    }

    public class BuyAngel : Response
    {
        public BuyAngel() { }

        override public void ReceiveResponse(string response)
        {
        }
    }
    
    public class BuySundries : Response
    {
        public BuySundries() { }

        override public void ReceiveResponse(string response)
        {
        }
    }

    public class BuySkill : Response
    {
        public BuySkill() { }

        override public void ReceiveResponse(string response)
        {
        }
    }

    public class BuySkin : Response
    {
        public BuySkin() { }

        override public void ReceiveResponse(string response)
        {
        }
    }
    
    /// <summary>
    /// Paired with ToServer.BuyDungeon, which posts to the buy_stage endpoint.
    /// </summary>
    public class BuyDungeon : Response
    {
        public BuyDungeon() { }

        override public void ReceiveResponse(string response)
        {
        }
    }

    /// <summary>
    /// The reply to the revival endpoint, and the body is ignored like the others here.
    /// </summary>
    public class Revival : Response
    {
        public Revival() { }

        override public void ReceiveResponse(string response)
        {
        }
    }
}
