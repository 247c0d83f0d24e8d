/*
 * Reply types for login and profile loading that parse SimpleJSON bodies into public fields.
 * Authorized and RegistOldUser handle cookies the same way: ReceiveWWW clears the stored cookie,
 * splits the SET-COOKIE header on ';' and stores the first piece that starts with "auth" through
 * the Cookie singleton. GetUserInfo fills a UserInfo, which extends AllData, and a UserCharacter
 * array from the JSON sections general, wallet, angel, sundries, package and characters. It then
 * fills the per-character skill, weapon and skin lists. UpdateGuestData parses its body but reads
 * no fields from it.
 */
using System;
using UnityEngine;
using SimpleJSON;

namespace WebProtocol.ToClient
{
    public class Authorized : Response
    {
        private const string _cookieWWWResponseHeaderKey = "SET-COOKIE";
        private const string _cookieIdentifier = "auth";

        public bool isNewAttend = false;
        public int dailyCount = 0;
        
        public int easy_mission = 0;
        public int normal_mission = 0;
        public int hard_mission = 0;
		
        public Authorized() { }

        override public void ReceiveResponse(string response)
        {
            JSONNode result = JSON.Parse(response);
            try
            {
                // Only a "new" value of 1 gives true, and any other value gives false.
                isNewAttend = result["new"].AsInt == 1 ? true : false;
                dailyCount = result["attend"].AsInt;
                
                easy_mission = result["easy_mission"].AsInt;
                normal_mission = result["normal_mission"].AsInt;
                hard_mission = result["hard_mission"].AsInt;
            }
            catch (UnityException e)
            {
                NL.Error(e.Message);
            }
        }

        override public void ReceiveWWW(WWW www)
        {
            try
            {
                // The old cookie is cleared before the header check. When the header is missing,
                // no cookie stays stored, and the thrown UnityException is logged below instead of
                // leaving the method.
                Cookie.Instance().ClearCookie();
                char[] separator = { ';' };
                if (!www.responseHeaders.ContainsKey(_cookieWWWResponseHeaderKey))
                    throw new UnityException("don't recevied cookie");

                string[] cookies = www.responseHeaders[_cookieWWWResponseHeaderKey].Split(separator);
                foreach (string cookie in cookies)
                {
                    if (string.IsNullOrEmpty(cookie)) continue;
                    
                    // The first four characters are lowercased and compared with "auth", so
                    // "AUTH=x" matches but " auth=x" does not, because after the split its first
                    // four characters are " aut". The break keeps only the first match.
                    if (cookie.Length >= 4 && cookie.Substring(0, 4).ToLower().Equals(_cookieIdentifier))
                    {
                        Cookie.Instance().SetCookie(cookie);
                        break;
                    }
                }
            }
            catch (UnityException e)
            {
                NL.Error(e.Message);
            }
        }
    }
	
	/// <summary>
	/// Handles cookies exactly like Authorized but logs failures with NL.Log, and from the body it
	/// reads only the three mission counts.
	/// </summary>
	public class RegistOldUser : Response
    {
        private const string _cookieWWWResponseHeaderKey = "SET-COOKIE";
        private const string _cookieIdentifier = "auth";
        
        public int easy_mission = 0;
        public int normal_mission = 0;
        public int hard_mission = 0;
		
        public RegistOldUser() { }

        override public void ReceiveResponse(string response)
        {
            JSONNode result = JSON.Parse(response);
            try
            {
                easy_mission = result["easy_mission"].AsInt;
                normal_mission = result["normal_mission"].AsInt;
                hard_mission = result["hard_mission"].AsInt;
            }
            catch (UnityException e)
            {
                NL.Log(e.Message);
            }
        }

        override public void ReceiveWWW(WWW www)
        {
            try
            {
                Cookie.Instance().ClearCookie();
                char[] separator = { ';' };
                if (!www.responseHeaders.ContainsKey(_cookieWWWResponseHeaderKey))
                    throw new UnityException("don't recevied cookie");

                string[] cookies = www.responseHeaders[_cookieWWWResponseHeaderKey].Split(separator);
                foreach (string cookie in cookies)
                {
                    if (string.IsNullOrEmpty(cookie)) continue;
                    
                    if (cookie.Length >= 4 && cookie.Substring(0, 4).ToLower().Equals(_cookieIdentifier))
                    {
                        Cookie.Instance().SetCookie(cookie);
                        break;
                    }
                }
            }
            catch (UnityException e)
            {
                NL.Log(e.Message);
            }
        }
    }
    
    public class GetUserInfo : Response
    {
        /// <summary>
        /// Extends AllData with profile fields. The base constructor has already created two
        /// default characters and angel 1, and this constructor defaults attend to 1 and
        /// lastCharacter to Amos.
        /// </summary>
        public class UserInfo : AllData
        {
            public string nickname;

            //	미션 여부
            public bool easyMission;
            public bool normalMission;
            public bool hardMission;

            public int attend;
            public Character.Type lastCharacter;

            public int lastAngel = 1;

            public UserInfo()
            {
                attend = 1;
                lastCharacter = Character.Type.Amos;
            }
        }

        /// <summary>
        /// The base constructor sets type to index + 1 and seeds weapon 1 and skill 1 at level 1
        /// before the server lists are applied.
        /// </summary>
        public class UserCharacter : Character
        {
            public int last_weapon;

            public UserCharacter(int index)
                : base(index)
            {

            }
        }

        public UserInfo _data = new UserInfo();
        /// <summary>
        /// Both slots stay null until the "characters" list supplies an entry for that character.
        /// </summary>
        public UserCharacter[] _characters = new UserCharacter[(int)Character.Type.Andra];

        public GetUserInfo() { }

        override public void ReceiveResponse(string response)
        {
            JSONNode result = JSON.Parse(response);
            try
            {
                // general
                _data.attend = result["general"]["attend"].AsInt;
                _data.nickname = result["general"]["nickname"].AsString;
                _data.lastCharacter = (Character.Type)result["general"]["last_character"].AsInt;
                _data.lastAngel = result["general"]["last_angel"].AsInt;

                _data.easyClear = result["general"]["clear_easy"].AsInt;
                _data.normalClear = result["general"]["clear_normal"].AsInt;
                _data.hardClear = result["general"]["clear_hard"].AsInt;

                // Each mission flag is true only when the server sends 1.
                _data.easyMission = result["general"]["mission_easy"].AsInt == 1 ? true : false;
                _data.normalMission = result["general"]["mission_normal"].AsInt == 1 ? true : false;
                _data.hardMission = result["general"]["mission_hard"].AsInt == 1 ? true : false;

                // wallet
                _data.gold = result["wallet"]["gold"].AsInt;
                _data.blackSoul = result["wallet"]["black_soul"].AsInt;
                _data.redSoul = result["wallet"]["red_soul"].AsInt;

                // angel
                for( int i = 0 ; i < result["angel"].Count ; i ++ )
                {
                    // Writing through the indexer overwrites earlier values, so a server entry for
                    // angel 1 replaces the level 1 preset by AllData, and a repeated angel_idx
                    // keeps its last level.
                    _data.angel[result["angel"][i]["angel_idx"].AsInt] = result["angel"][i]["level"].AsInt;
                }

                // sundries
                for (int i = 0; i < result["sundries"].Count; i++)
                {
                    _data.sundries[result["sundries"][i]["sundries_idx"].AsInt] = result["sundries"][i]["count"].AsInt;
                }

                // package
                for (int i = 0; i < result["package"].Count; i++)
                {
                    // Packages are appended rather than keyed, so parsing twice into the same
                    // instance lists each package twice.
                    _data.paidPackage.Add((WebProtocol.AllData.Package)result["package"][i]["package_idx"].AsInt);
                }

                // clear table
                _data.characters[0] = null;
                // Removes the default characters built by the AllData constructor, because parsed
                // characters are stored in _characters instead.
                _data.characters[1] = null;

                // characters
                for (int i = 0; i < result["characters"].Count; i++)
                {
                    // character_idx is 1-based, so 1 goes to slot 0 and 2 to slot 1. Any value
                    // outside 1..2 throws IndexOutOfRangeException, which the catch below logs,
                    // and the rest of the parse is skipped.
                    int index = result["characters"][i]["character_idx"].AsInt - 1;
                    // UserCharacter(index) sets type to index + 1, which matches the character_idx
                    // that was sent.
                    _characters[index] = new UserCharacter(index);
                    _characters[index].last_weapon = result["characters"][i]["last_weapon"].AsInt;
                    _characters[index].weapon_skin = result["characters"][i]["weapon_skin"].AsInt;
                    _characters[index].body_skin = result["characters"][i]["body_skin"].AsInt;
                }

                // 해당하는 캐릭터에
                for( int i = 0 ; i < result["characters_skill"].Count ; i ++)
                {
                    int index = result["characters_skill"][i]["character_idx"].AsInt - 1;
                    // This needs the character to have been created by the "characters" loop. A
                    // skill row for an absent character hits a null slot and stops the parse at
                    // the catch below.
                    _characters[index].skill[result["characters_skill"][i]["skill_idx"].AsInt] = result["characters_skill"][i]["level"].AsInt;
                }

                // 해당하는 캐릭터에
                for (int i = 0; i < result["characters_weapon"].Count; i++)
                {
                    int index = result["characters_weapon"][i]["character_idx"].AsInt - 1;
                    // Weapon levels are keyed by weapon_idx, so they overwrite the weapon 1 entry
                    // that the constructor seeded.
                    _characters[index].weapon[result["characters_weapon"][i]["weapon_idx"].AsInt] = result["characters_weapon"][i]["level"].AsInt;
                }

                // 해당하는 캐릭터에
                for (int i = 0; i < result["characters_skin"].Count; i++)
                {
                    int index = result["characters_skin"][i]["character_idx"].AsInt - 1;
                    // Skin values are stored under skin_idx and hold the server's "progress"
                    // number rather than a level.
                    _characters[index].skin[result["characters_skin"][i]["skin_idx"].AsInt] = result["characters_skin"][i]["progress"].AsInt;
                }
            }
            catch (System.Exception exception)
            {
                NL.Log(exception.Message);
            }
        }
    }

    /// <summary>
    /// Parses the body, but the try block is empty, so no field changes.
    /// </summary>
    public class UpdateGuestData : Response
    {
        public UpdateGuestData() { }

        override public void ReceiveResponse(string response)
        {
            JSONNode result = JSON.Parse(response);
            try
            {
            }
            catch (System.Exception e)
            {
                NL.Error(e.Message);
            }
        }
    }
}
