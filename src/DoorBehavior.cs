using UnityEngine;

/// <summary>
/// Each frame, slides toward up while open and back toward down otherwise, at doorSpeed units per
/// second.
/// </summary>
public class DoorBehavior : MonoBehaviour
{
    // Destino da porta ao abrir
    public Transform up;
    public Transform down;

    // Velocidade da abertura
    public float doorSpeed;

    // Flag para saber se a porta está abrindo
    private bool isDoorOpening = false;

    public void OpenDoor()
    {
        // The sound plays on every call, even if the door is already opening.
        isDoorOpening = true;

        AudioManager.instance.Play("StoneDoor");
    }

    public void CloseDoor()
    {
        // Closing plays no sound.
        isDoorOpening = false;
    }

    void Update()
    {
        // Se a flag estiver ativa, sobe ou abaixa a porta
        if (isDoorOpening)
        {
            transform.position = Vector2.MoveTowards(transform.position, up.position, doorSpeed * Time.deltaTime);
        }
        else if (!isDoorOpening)
        {
            transform.position = Vector2.MoveTowards(transform.position, down.position, doorSpeed * Time.deltaTime);
        }
    }
}
