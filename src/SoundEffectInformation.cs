/*
 * Plain data classes for animation sound timings. SoundEffectManager fills the
 * SoundEffectInformation, AnimationInformation and TimeInformation tree from XML: one entry per
 * name, holding a list of animations, each with a list of start times and sound numbers. The
 * serializable classes keep a similar shape, but each timing entry also carries its animation
 * name.
 */
using System.Collections.Generic;

    public class SoundEffectInformation
    {
        public List<AnimationInformation> listAnimation;
    }

    public class AnimationInformation
    {
        /// <summary>
        /// Stays empty when the XML animation node has no AnimationName attribute.
        /// </summary>
        public string animationName = string.Empty;
        public List<TimeInformation> listSoundEffectTime;
    }

    public class TimeInformation
    {
        public float fBeginTime;
        public int nAnimationSound;
    }

    [System.Serializable]
    public class AnimationTimeInformation
    {
        // 시작시간
        public float fBeginTime;
        // 재생되는 사운드
        public int nAnimationSound;
        // 애니메이션 이름
        public string stringName = string.Empty;
    }

    [System.Serializable]
    public class AnimationSoundEffectInformation
    {
        // 애니매이션 이름
        public string animationName = string.Empty;
        // 시간 정보
        public List<AnimationTimeInformation> listAnimationTimeObjects;
    }

    [System.Serializable]
    public class AnimationSoundEffectInformationList
    {
        /// <summary>
        /// Starts as an empty list, so a new instance can be filled without further setup.
        /// </summary>
        public List<AnimationSoundEffectInformation> _animationSoundEffectList = new List<AnimationSoundEffectInformation>();
    }
