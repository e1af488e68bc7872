// Stand-in for the usfxr sound synthesizer (a sound device): accepts its settings and plays nothing.
using System;

public class SfxrSynth
{
    public SfxrParams parameters = new SfxrParams();

    public void CacheSound(Action callback = null, bool isMutation = false)
    {
        if (callback != null) callback();
    }

    public void Play()
    {
    }
}

public class SfxrParams
{
    public float masterVolume = 0.5f;

    internal string settings;

    public void SetSettingsString(string settings)
    {
        this.settings = settings;
    }
}
