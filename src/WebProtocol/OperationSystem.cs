using UnityEngine;

namespace WebProtocol
{
    /// <summary>
    /// The device's operating system as the requests send it ("os", "os_type").
    /// </summary>
    public class OperationSystem
    {
        public enum Type
        {
            Unknown,
            Android,
            iOS
        }

        public static Type GetOperationSystemType()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return Type.Android;
                case RuntimePlatform.IPhonePlayer:
                    return Type.iOS;
                default:
                    return Type.Unknown;
            }
        }
    }
}
