/*
 * Tints this object's Image magenta each frame while the route has no entry for the level after
 * the current one, and makes it transparent otherwise; at level 4 with no route key 5, it is
 * marked.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapButtonMarker : MonoBehaviour
{
    private Image marker;
    // Start is called before the first frame update
    void Start()
    {
        marker = GetComponent<Image>();
        
    }
    void Update()
    {
        bool doMark = false;
        int currentLevel = ApplicationManager.instance.gameManager.locationManager.currentLevel;
        
        if (ApplicationManager.instance.gameManager.routeManager.route.ContainsKey(currentLevel+1) == false)
        {
            doMark = true;
        }

        if (doMark)
        {
            marker.color = Color.magenta;
        }
        else
        {
            marker.color = new Color(0, 0, 0, 0);
        }
    }
}
