// Stand-in for the Spine runtime (Spine, Spine.Unity): a plain stand-in. The animation state keeps
// its tracks (animation name, loop, speed); nothing is drawn or played.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }

        public Animation(string name)
        {
            Name = name;
        }
    }

    public class TrackEntry
    {
        public Animation Animation { get; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;

        public TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }
    }

    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public float TimeScale { get; set; } = 1f;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
            => tracks[trackIndex] = new TrackEntry(new Animation(animationName), loop);

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out TrackEntry e) ? e : null;

        public void ClearTracks() => tracks.Clear();
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.Graphic
    {
        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
    }
}
