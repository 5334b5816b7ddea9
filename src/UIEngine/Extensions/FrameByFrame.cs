using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UIEngine.Extensions
{
    /// <summary>
    /// Plays a sprite sheet on an Image, one frame every 1/m_FrameRate seconds of frame time.
    /// </summary>
    public class FrameByFrame : MonoBehaviour
    {
        #region Fields / Properties
        [SerializeField]
        private Image m_Image;
        [SerializeField]
        private float m_FrameRate = 24f;

        private Sprite[] frames = new Sprite[0];
        private List<ICallback.CallFunc> lstCompleteListener = new List<ICallback.CallFunc>();
        private bool playing;
        private int frame;
        private int loopLeft;
        private float timeFrame;
        #endregion

        #region Methods
        public void SetFrames(Sprite[] frames)
        {
            this.frames = frames;
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        /// <summary>
        /// Every listener is called each time a play runs out of loops.
        /// </summary>
        public void AddCompleteListener(ICallback.CallFunc func)
        {
            lstCompleteListener.Add(func);
        }

        /// <summary>
        /// Plays from startFrame, then loop times more from the first frame; -1 loops forever.
        /// Play() plays once.
        /// </summary>
        public void Play(int loop = 0, int startFrame = 0)
        {
            loopLeft = loop;
            timeFrame = 0;
            playing = frames.Length > 0;
            ShowFrame(startFrame);
        }

        /// <summary>
        /// Stops on the current frame, or back on the first one when toFirstFrame.
        /// </summary>
        public void Stop(bool toFirstFrame = true)
        {
            playing = false;
            if (toFirstFrame)
            {
                ShowFrame(0);
            }
        }

        public void GotoLastFrame()
        {
            ShowFrame(frames.Length - 1);
        }

        private void ShowFrame(int index)
        {
            if (index >= 0 && index < frames.Length)
            {
                frame = index;
                m_Image.sprite = frames[index];
            }
        }

        /// <summary>
        /// Past the last frame: back to the first while loops are left, else stop and tell the
        /// listeners.
        /// </summary>
        private void NextFrame()
        {
            if (frame < frames.Length - 1)
            {
                ShowFrame(frame + 1);
            }
            else if (loopLeft != 0)
            {
                if (loopLeft > 0)
                {
                    loopLeft--;
                }
                ShowFrame(0);
            }
            else
            {
                playing = false;
                foreach (ICallback.CallFunc func in lstCompleteListener.ToArray())
                {
                    func();
                }
            }
        }
        #endregion

        #region Unity's
        void Update()
        {
            if (!playing)
            {
                return;
            }
            timeFrame += Time.deltaTime;
            while (playing && timeFrame >= 1f / m_FrameRate)
            {
                timeFrame -= 1f / m_FrameRate;
                NextFrame();
            }
        }
        #endregion
    }
}
