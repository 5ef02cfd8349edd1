// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine animation asset): the controller an Animator
// runs, reduced to the clips it uses (its state machine is an editor asset that is not shipped here).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal AnimationClip[] m_AnimationClips = new AnimationClip[0];

        protected RuntimeAnimatorController() { }
        internal RuntimeAnimatorController(params AnimationClip[] clips) { m_AnimationClips = clips ?? new AnimationClip[0]; }

        public AnimationClip[] animationClips { get { return (AnimationClip[])m_AnimationClips.Clone(); } }

        internal AnimationClip FindClip(string name, int hash)
        {
            foreach (AnimationClip c in m_AnimationClips)
                if (c != null && (c.name == name || Animator.StringToHash(c.name) == hash)) return c;
            return null;
        }
    }
}
