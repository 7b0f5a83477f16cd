/*
 * Raises a Wwise RTPC value for calls that come in quick succession and restarts it after a pause,
 * pushing each new value to the sound engine.
 */
using System;
using UnityEngine;

public class RTPCPitchHandler
{
    GameObject pitchHandlerAnchor;
    DateTime? lastPitchChange;
    string rtpcName;
    float rtpcInitialValue;
    float rtpcIncrement;
    double timeThreshold;
    float rtpcValue;

    public RTPCPitchHandler(GameObject anchor, string RTPC, float rtpcInitialValue, float rtpcIncrement, double timeThreshold)
    {
        pitchHandlerAnchor = anchor;
        rtpcName = RTPC;
        this.rtpcInitialValue = rtpcInitialValue;
        this.rtpcIncrement = rtpcIncrement;
        this.timeThreshold = timeThreshold;
    }

    public float Increment()
    {
        // The first call, or a gap longer than timeThreshold seconds, restarts the run. For
        // example, initial 0, increment 1 and threshold 0.5 give 0, 1, 2 for calls 0.3 s apart.
        if (!lastPitchChange.HasValue || (DateTime.UtcNow - lastPitchChange.Value).TotalSeconds > timeThreshold)
        {
            rtpcValue = rtpcInitialValue;
        }
        else
        {
            rtpcValue += rtpcIncrement;
        }

        lastPitchChange = DateTime.UtcNow;
        AkSoundEngine.SetRTPCValue(rtpcName, rtpcValue);
        return rtpcValue;
    }
}
