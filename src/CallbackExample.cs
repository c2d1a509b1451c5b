/*
 * Two callback targets: one plays the attached AudioSource at a volume parsed from text, one turns
 * the renderer yellow.
 */
using UnityEngine;

public class CallbackExample : MonoBehaviour
{
    void PlaySound(string volume)
    {
        Debug.Log("called back");
        GetComponent<AudioSource>().volume = float.Parse(volume);
        GetComponent<AudioSource>().Play();
    }

    void ChangeToYellow()
    {
        renderer.material.color = Color.yellow;
    }
}
