/*
 * Requests for the play endpoints. ClearStage reports a cleared stage with the difficulty, stage,
 * character, angel and black soul count. ClearMission reports a mission clear for a difficulty.
 * Roulette sends no fields of its own and gets back a multiplier. Each one gives its relative URL
 * and creates the same-named ToClient reply.
 */
using System;
using System.Collections;
using UnityEngine;
using Stores;

namespace WebProtocol.ToServer
{
    public class ClearStage : Request
    {
        private const string _url = "play/clear_stage.php";

        public DifficultLevel level;
        public int black_soul = 0;
        public int stage_idx = 1;
        /// <summary>
        /// The defaults describe stage 1 played with Amos and angel 1 and no black souls, unless
        /// the caller changes them.
        /// </summary>
        public Character.Type use_character = Character.Type.Amos;
        public int use_angel = 1;

        public ClearStage() { }

        override public string GetURL()
        {
            return _url;
        }

        override public Hashtable GetRequestData()
        {
            Hashtable retValue = new Hashtable();

            // The difficulty is sent as the integer value of the DifficultLevel member under the
            // key stage_level.
            retValue.Add("stage_level", (int)level);
            retValue.Add("stage_idx", stage_idx);
            // The character goes as its enum number, 1 for Amos and 2 for Andra, the same
            // numbering as character_idx in the shop requests.
            retValue.Add("use_character", (int)use_character);
            retValue.Add("use_angel", use_angel);
            retValue.Add("black_soul", black_soul);

            return retValue;
        }
        
        override public object GetResponseInstance()
        {
            return new ToClient.ClearStage();
        }
    }

    public class ClearMission : Request
    {
        private const string _url = "play/clear_mission.php";
        
        public DifficultLevel level;

        public ClearMission() { }

        override public string GetURL()
        {
            return _url;
        }

        override public Hashtable GetRequestData()
        {
            Hashtable retValue = new Hashtable();

            // The same DifficultLevel integer is sent here, but under the key mission_level.
            retValue.Add("mission_level", (int)level);
            return retValue;
        }

        override public object GetResponseInstance()
        {
            return new ToClient.ClearMission();
        }
    }
    /// <summary>
    /// Without a GetRequestData override, this posts the base table with one empty entry. Its
    /// ToClient.Roulette reply reads the "roulette" value as an integer multiplier.
    /// </summary>
    public class Roulette : Request
    {
        private const string _url = "play/roulette.php";

        public Roulette() { }

        override public string GetURL()
        {
            return _url;
        }

        override public object GetResponseInstance()
        {
            return new ToClient.Roulette();
        }
    }
}
