/*
 * Replies for the play endpoints. ClearStage turns the reward_type string into its enum by name
 * and reads the reward amount. Roulette reads a multiplier, and ClearMission ignores its body.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace WebProtocol.ToClient
{
    public class ClearStage : Response
    {
        public enum RewardType
        {
            gold,
            red_soul,
            black_soul,
            /// <summary>
            /// max is not a reward; it marks the count, so the loop below adds only the three real
            /// types.
            /// </summary>
            max
        }

        public RewardType rewardType;
        public int reward;

        public ClearStage() { }

        override public void ReceiveResponse(string response)
        {
			JSONNode data = JSON.Parse(response);
			
			List<RewardType> types = new List<RewardType>(3);
			for (int i = 0; i < (int)RewardType.max; ++i)
			{
				types.Add((RewardType)i);
			}
			
			// The type whose ToString() equals the server string is chosen. With no match, for
			// example "diamond", Find returns default(RewardType), which is gold.
			rewardType = types.Find(isType => { return isType.ToString() == data["reward_type"].AsString; });
			// The amount is read as a float and truncated toward zero, so 12.9 becomes 12.
			reward = (int)data["reward"].AsFloat;
        }
    }
	
	public class ClearMission : Response
    {
        public ClearMission() { }

        override public void ReceiveResponse(string response)
        {
        }
    }
    public class Roulette : Response
    {
        public int magnification;
        public Roulette() { }

        override public void ReceiveResponse(string response)
        {
            JSONNode data = JSON.Parse(response);
            // The multiplier comes from the "roulette" key.
            magnification = data["roulette"].AsInt;
        }
    }
}
