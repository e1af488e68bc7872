// Stand-in for the usfxr sound synthesizer (a sound device): accepts its settings and plays nothing.
public class SfxrSynth
{
    public SfxrParams parameters = new SfxrParams();

    public void CacheSound()
    {
    }

    public void Play()
    {
    }
}

public class SfxrParams
{
    public float masterVolume = 0.5f;

    public void SetSettingsString(string settings)
    {
    }
}
