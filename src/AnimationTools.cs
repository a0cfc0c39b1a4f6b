using UnityEngine;

/// <summary>
/// Forwards animation triggers to its Animator. "Hide" also leaves this window inactive, as the
/// end of the Hide clip would.
/// </summary>
public class AnimationTools : MonoBehaviour
{
    public Animator animator;

    public void Trigger(string name)
    {
        if (animator != null)
        {
            animator.SetTrigger(name);
        }
        if (name == "Hide")
        {
            gameObject.SetActive(false);
        }
    }

    public void Trigger(string name, bool value)
    {
        if (animator != null)
        {
            animator.SetBool(name, value);
        }
    }
}
