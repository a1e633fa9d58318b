/*
 * Passes a shared fill speed to this object's Animator on each enable and sets the "doneAppear"
 * flag when the appear step is marked finished.
 */
using UnityEngine;

public class FillVideoComponent : MonoBehaviour
{
    public static float _speedFill = 1.0f;


    Animator animator;

    /// <summary>
    /// Write-only trigger: setting true calls FinishAppear, setting false does nothing, and reading
    /// always returns false.
    /// </summary>
    public bool finishAppear
    {
        get { return false; }
        set
        {
            if (value)
            {
                FinishAppear();
            }
        }
    }

    void OnEnable()
    {
        // The Animator is fetched on every enable, so a new _speedFill value takes effect on the
        // next enable.
        animator = GetComponent<Animator>();
        animator.SetFloat("speedFill", _speedFill);
    }

    public void FinishAppear()
    {
        // Needs OnEnable to have run first, because animator is only assigned there.
        animator.SetBool("doneAppear", true);
    }
}
