// Stand-in for the ads service: no ad is shown; showAds writes the line where one would show.
public class AdsControl
{
    public static AdsControl Instance { get; } = new AdsControl();

    public void showAds() => UnityEngine.Debug.Log("AdsControl: an ad would show here");
}
