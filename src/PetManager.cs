using UnityEngine;

/// <summary>
/// Spawns at most one pet object, from an owned purchase or a timed rental.
/// </summary>
public class PetManager : MonoBehaviour
{
    public Transform PetParent;
    public GameObject PetPrefab;
    public Sprite LargePetSprite;
    public Sprite SmallPetSprite;

    bool spawnedSmall = false;
    bool spawnedLarge = false;
    
    bool rentedPet = false;
    float rentDuration = 300f;
    float rentTimer = 0f;
    public GameObject petObj;

    // Start is called before the first frame update
    void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.PurchaseGranted, CheckForPet);

    }

    public void CheckForPet()
    {
        // A bought pet ends a rental: the rented pet makes way for it and the timer stops.
        if (rentedPet && (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.pet_large) ||
            ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.pet_small)))
        {
            rentedPet = false;
            rentTimer = 0;
            Destroy(petObj);
        }

        // The large pet wins when both are owned; a small one already spawned is destroyed and
        // replaced, and forgotten, so later events leave the large one be.
        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.pet_large))
        {
            if (spawnedSmall && petObj != null)
            {
                Destroy(petObj);
                spawnedSmall = false;
            }

            
            // The spawned flags stop repeated PurchaseGranted events from spawning duplicates.
            if (!spawnedLarge)
            {
                SpawnPet(LargePetSprite);
                spawnedLarge = true;
            }
        }
        else if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.pet_small))
        {
            if (!spawnedSmall)
            {
                SpawnPet(SmallPetSprite);
                spawnedSmall = true;
            }
        }
    }

    private void Update()
    {
        if(rentedPet)
        {
            rentTimer += Time.deltaTime;
            // With rentDuration at 300 seconds the rented pet lasts five minutes of unpaused frame
            // time.
            if(rentTimer >= rentDuration)
            {
                rentedPet = false;
                rentTimer = 0;
                Destroy(petObj);
            }
        }
    }

    public void RentPet()
    {
        // Rental is refused once a purchased pet exists, so the timer never destroys an owned pet.
        if(spawnedLarge || spawnedSmall)
        {
            return;
        }

        rentTimer = 0;
        rentedPet = true;
        // Renting again while the rented pet still exists only restarts the timer.
        if(petObj == null)
        {
            SpawnPet(SmallPetSprite);
        }
    }

    private void SpawnPet(Sprite sprite)
    {
        petObj = Instantiate(PetPrefab, PetParent);
        // Last sibling draws it above the other children of PetParent.
        petObj.transform.SetAsLastSibling();
        petObj.transform.localPosition = new Vector3(1, -5);
        petObj.GetComponent<Pet>().spriteRenderer.sprite = sprite;
    }
}
