/*
 * Builds the request payloads for the authorization endpoints. Each Request subclass turns its
 * public fields into a Hashtable in GetRequestData, names a relative endpoint path in GetURL and
 * supplies an empty ToClient object in GetResponseInstance to receive the reply. Callers must set
 * the public fields before calling GetRequestData. A null return means a required value was
 * missing, and the reason is logged through NL.Log. Device values are read from Unity's SystemInfo
 * each time a payload is built, not when the fields are set.
 */
using System.Collections;
using UnityEngine;

namespace WebProtocol.ToServer
{
    //==========================================================
    // authorized

    public class Authorized : Request
    {
        /// <summary>
        /// Endpoint path, returned unchanged by GetURL.
        /// </summary>
        private const string _url = "authorized/authorized.php";
        public string _gameVersion;
        public string _nickname;
        /// <summary>
        /// Must not be PlatformType.Unknown, or GetRequestData returns null.
        /// </summary>
        public PlatformType _platformType;
        /// <summary>
        /// Optional: when null or empty, the device unique identifier is sent as extern_id instead,
        /// so extern_id and uuid carry the same value.
        /// </summary>
        public string _externID;

        public Authorized() { }

        /// <summary>
        /// Checks run in order: game version, then platform. If the platform check fails, the
        /// game_version and nickname entries already added are dropped, because the whole result is
        /// null.
        /// </summary>
        override public Hashtable GetRequestData()
        {
            Hashtable retValue = new Hashtable();

            if (string.IsNullOrEmpty(_gameVersion))
            {
                NL.Log("game version is null");
                return null;
            }
            retValue.Add("game_version", _gameVersion);
            // The nickname is not validated, so a null nickname is stored as a null value.
            retValue.Add("nickname", _nickname);

            if (_platformType == PlatformType.Unknown)
            {
                NL.Log("platform type is unknown");
                return null;
            }
            // Sent as the decimal string of the enum's underlying integer, so a value of 2 becomes
            // "2".
            retValue.Add("platform", ((int)_platformType).ToString());

            if (!string.IsNullOrEmpty(_externID))
            {
                retValue.Add("extern_id", _externID);
            }

            // default value
            else
            {
                retValue.Add("extern_id", SystemInfo.deviceUniqueIdentifier);
            }

            // uuid
            retValue.Add("uuid", SystemInfo.deviceUniqueIdentifier);

            // os type
            retValue.Add("os_type", ((int)(OperationSystem.GetOperationSystemType())).ToString());

            // device model
            retValue.Add("device_model", SystemInfo.deviceModel);

            // device name
            retValue.Add("device_name", SystemInfo.deviceName);

            return retValue;
        }

        override public string GetURL()
        {
            return _url;
        }
        
        override public object GetResponseInstance()
        {
            // A fresh response object for the caller to fill with the server reply.
            return new ToClient.Authorized();
        }
    }
	
	/// <summary>
	/// Sends the whole local save in AllData together with the same identity and device fields as
	/// Authorized.
	/// </summary>
	public class RegistOldUser : Request
    {
        private const string _url = "authorized/regist_old_user.php";
        public AllData _data;
        public string _gameVersion;
        public string _nickname;
        public PlatformType _platformType;
        public string _externID;

        public RegistOldUser() { }

        override public Hashtable GetRequestData()
        {
            Hashtable retValue = new Hashtable();

            // The saved data is checked first, so a missing _data is reported even when the game
            // version is also missing.
            if (_data == null)
            {
                NL.Log("old data is null");
                return null;
            }
			Hashtable paidPackage = new Hashtable();
			// Indices become the keys and the entries are cast to int, so two paid packages give
			// {0: first, 1: second}.
			for (int i = 0; i < _data.paidPackage.Count; ++i)
				paidPackage.Add(i, (int)_data.paidPackage[i]);
			// With no paid packages the "package" key is left out entirely rather than sent as an
			// empty table.
			if (paidPackage.Count > 0)
				retValue.Add("package", paidPackage);
			
            // Currency amounts and clear counts are sent as strings made with ToString.
            retValue.Add("gold", _data.gold.ToString());
            retValue.Add("blacksoul", _data.blackSoul.ToString());
            retValue.Add("redsoul", _data.redSoul.ToString());
            // Dictionaries become nested Hashtables through Encoder.DictionaryToHashtable, so the
            // payload nests one level deeper here.
            retValue.Add("angel", Encoder.DictionaryToHashtable(_data.angel));
            retValue.Add("sundries", Encoder.DictionaryToHashtable(_data.sundries));

            retValue.Add("easyclear", _data.easyClear.ToString());
            retValue.Add("normalclear", _data.normalClear.ToString());
            retValue.Add("hardclear", _data.hardClear.ToString());
			
			// Adds one table per character, keyed by its integer type, so type 3 gives
			// "character_3". Two characters of the same type make Hashtable.Add throw on the
			// duplicate key.
			foreach (Character character in _data.characters)
			{
				string tableKey = "character_" + (int)character.type;
				Hashtable table = new Hashtable();
				table.Add("weapon_skin", character.weapon_skin);
				table.Add("body_skin", character.body_skin);
				table.Add("weapon", Encoder.DictionaryToHashtable(character.weapon));
				table.Add("skill", Encoder.DictionaryToHashtable(character.skill));
				table.Add("skins", Encoder.DictionaryToHashtable(character.skin));
				retValue.Add(tableKey, table);
			}
			
            // Version and platform are checked only after the save data is serialized, so a
            // failure here discards that work and returns null.
            if (string.IsNullOrEmpty(_gameVersion))
            {
                NL.Log("game version is null");
                return null;
            }
            retValue.Add("game_version", _gameVersion);
            retValue.Add("nickname", _nickname);

            if (_platformType == PlatformType.Unknown)
            {
                NL.Log("platform type is unknown");
                return null;
            }
            retValue.Add("platform", ((int)_platformType).ToString());

            if (!string.IsNullOrEmpty(_externID))
            {
                retValue.Add("extern_id", _externID);
            }

            // default value
            else
            {
                retValue.Add("extern_id", SystemInfo.deviceUniqueIdentifier);
            }

            // uuid
            retValue.Add("uuid", SystemInfo.deviceUniqueIdentifier);

            // os type
            retValue.Add("os_type", ((int)(OperationSystem.GetOperationSystemType())).ToString());

            // device model
            retValue.Add("device_model", SystemInfo.deviceModel);

            // device name
            retValue.Add("device_name", SystemInfo.deviceName);
			
            return retValue;
        }

        override public string GetURL()
        {
            return _url;
        }
        
        override public object GetResponseInstance()
        {
            return new ToClient.RegistOldUser();
        }
    }
    
    /// <summary>
    /// Overrides only the endpoint and the response type, so its request data comes from the base
    /// Request.
    /// </summary>
    public class GetUserInfo : Request
    {
        private const string _url = "authorized/get_user_info.php";
        
        public GetUserInfo() { }
        override public string GetURL()
        {
            return _url;
        }
        
        override public object GetResponseInstance()
        {
            return new ToClient.GetUserInfo();
        }
    }

    /// <summary>
    /// Carries the same AllData payload as RegistOldUser but posts to a different endpoint.
    /// </summary>
    public class UpdateGuestData : Request
    {
        private const string _url = "authorized/update_local_data.php";
        public AllData _data;
        public string _gameVersion;
        public string _nickname;
        public PlatformType _platformType;
        public string _externID;

        public UpdateGuestData() { }

        override public Hashtable GetRequestData()
        {
            Hashtable retValue = new Hashtable();

            // A null _data is logged with the same message as RegistOldUser, so the log alone does
            // not show which request failed.
            if (_data == null)
            {
                NL.Log("old data is null");
                return null;
            }
            Hashtable paidPackage = new Hashtable();
            for (int i = 0; i < _data.paidPackage.Count; ++i)
                paidPackage.Add(i, (int)_data.paidPackage[i]);
            if (paidPackage.Count > 0)
                retValue.Add("package", paidPackage);

            retValue.Add("gold", _data.gold.ToString());
            retValue.Add("blacksoul", _data.blackSoul.ToString());
            retValue.Add("redsoul", _data.redSoul.ToString());
            retValue.Add("angel", Encoder.DictionaryToHashtable(_data.angel));
            retValue.Add("sundries", Encoder.DictionaryToHashtable(_data.sundries));

            retValue.Add("easyclear", _data.easyClear.ToString());
            retValue.Add("normalclear", _data.normalClear.ToString());
            retValue.Add("hardclear", _data.hardClear.ToString());

            foreach (Character character in _data.characters)
            {
                string tableKey = "character_" + (int)character.type;
                Hashtable table = new Hashtable();
                table.Add("weapon_skin", character.weapon_skin);
                table.Add("body_skin", character.body_skin);
                table.Add("weapon", Encoder.DictionaryToHashtable(character.weapon));
                table.Add("skill", Encoder.DictionaryToHashtable(character.skill));
                table.Add("skins", Encoder.DictionaryToHashtable(character.skin));
                retValue.Add(tableKey, table);
            }

            if (string.IsNullOrEmpty(_gameVersion))
            {
                NL.Log("game version is null");
                return null;
            }
            retValue.Add("game_version", _gameVersion);
            retValue.Add("nickname", _nickname);

            if (_platformType == PlatformType.Unknown)
            {
                NL.Log("platform type is unknown");
                return null;
            }
            retValue.Add("platform", ((int)_platformType).ToString());

            // extern_id falls back to the device unique identifier, but unlike the other requests
            // no separate uuid key is added.
            if (!string.IsNullOrEmpty(_externID))
            {
                retValue.Add("extern_id", _externID);
            }

            // default value
            else
            {
                retValue.Add("extern_id", SystemInfo.deviceUniqueIdentifier);
            }

            // The payload ends after extern_id, with no uuid, os_type, device_model or device_name
            // entries.
            return retValue;
        }

        override public string GetURL()
        {
            return _url;
        }

        override public object GetResponseInstance()
        {
            return new ToClient.UpdateGuestData();
        }
    }
}
