/*
 * Maps on-screen button events onto the virtual "Vertical" and "Jump" axes of
 * CrossPlatformInputManager. Every frame, Update reads "Jump" and shows either Hup or HDown to
 * match it. Each hand-brake handler acts only while its own object is active, so the two objects
 * work as one toggle.
 */
using UnityEngine;
using UnityEngine.UI;




public class ButtonControlScript : MonoBehaviour {


    public GameObject white;
    public GameObject Red;
    public GameObject Hup;
    public GameObject HDown;
    /// <summary>
    /// Zeroes both axes on each enable, so a value left from earlier does not carry over.
    /// </summary>
    void OnEnable()
    {
        
        UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetAxis("Vertical", 0);
        UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetAxis("Jump", 0);

       
    }

    void Update()
    {


        if(UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Jump") == 1)
        {
            Hup.SetActive(false);
            HDown.SetActive(true);
        }
        else
        {
            Hup.SetActive(true);
            HDown.SetActive(false);
        }
        
    }

    public void AccelDown()
    {
        UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetAxis("Vertical", 1);
    }
    public void AccedUp()
    {
        UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetAxis("Vertical", 0);
    }

    public void BrakeDown()
    {
        UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetAxis("Vertical", -1);
    }

    public void HandBrakeUp()
    {
        // Only while Hup is shown: after "Jump" becomes 1, Update swaps to HDown, so the next
        // press must go through HandBrakeDown.
        if (Hup.activeSelf)
        {
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetAxis("Jump", 1);
        }
    }
    public void HandBrakeDown()
    {
        if (HDown.activeSelf)
        {
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetAxis("Jump", 0);
        }
    }
}
