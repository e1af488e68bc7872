/*
 * Holds shake power and duration settings; Activate sets the activated flag.
 */
using UnityEngine;

public class ScreenShake : MonoBehaviour
{
    public float power;
    public float duration;
    float timer = 0.0f;
    bool activated = false;
    void Update()
    {
    }
    public void Activate()
    {
        activated = true;
    }
}
