/*
 * A tappable stone: each click takes Damage from Health, and at zero or below it yields one Gem
 * with a 1% chance, otherwise one Ore, then refills. With the defaults of 10 and 1, every tenth
 * click yields.
 */
using UnityEngine;
using UnityEngine.UI;

public class MineStoneButton : MonoBehaviour {

    private Button btn;
    public float Health;
    public HealthBar healthBar;
    public float TotalHealth = 10f;
    public float Damage = 1f;

    // Start is called before the first frame update
    void Start(){
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);

        Health = TotalHealth;
        healthBar.SetHealth(Health / TotalHealth);
    }

    private void Clicked() {
        Health -= Damage;
        if(Health <= 0) {
            // Reseeds UnityEngine.Random's shared state from the frame count, which also affects
            // other code drawing from it.
            Random.InitState(Time.frameCount);

            if (Random.value < .01) {
                ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Gem, 1, false);
            } else {
                ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Ore, 1, false);
            }

            Health = TotalHealth;
        }

        // The bar gets a fraction from 0 to 1, for example 7 / 10 = 0.7.
        healthBar.SetHealth(Health / TotalHealth);
    }
}
