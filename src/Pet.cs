using UnityEngine;

/// <summary>
/// The party's pet: PetManager sets its sprite, and it wiggles along while the party walks.
/// </summary>
public class Pet : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Wiggle wiggle;
}
