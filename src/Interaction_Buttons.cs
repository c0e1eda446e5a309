using UnityEngine;

/// <summary>
/// Moves the character while the pointer is over the button.
/// </summary>
public class Interaction_Buttons : MonoBehaviour
{
    public Directions direction;
    private bool trigger;

    /// <summary>
    /// The character gets a move request every frame while the pointer is over the button.
    /// </summary>
    private void Update()
    {
        if (trigger)
        {
            CharacterManager.instance.Move(direction);
        }
    }

    private void OnMouseEnter()
    {
        trigger = true;
    }

    private void OnMouseExit()
    {
        trigger = false;
    }

    /// <summary>
    /// The flag is cleared on disable, because OnMouseExit may not fire if the button is hidden
    /// while hovered.
    /// </summary>
    private void OnDisable()
    {
        trigger = false;
    }

    private void Wake()
    {
        GetComponent<Renderer>().enabled = true;
    }
}
