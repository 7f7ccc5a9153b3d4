/*
 * Points a Cinemachine camera at the object tagged Player. The lookup waits 0.2 seconds after
 * start, and ReconfigurarCamera repeats the same delayed lookup. If no player is found, only a
 * warning is logged and the camera keeps its previous follow target.
 */
using System.Collections;
using Unity.Cinemachine;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    private CinemachineCamera cam;
    private static CameraFollow instancia;

    void Awake()
    {
    }

    void Start()
    {
        // Cinemachine 3
        cam = GetComponent<CinemachineCamera>();

        StartCoroutine(EsperarEConfigurarCamera());
    }

    IEnumerator EsperarEConfigurarCamera()
    {
        yield return new WaitForSeconds(0.2f);

        EncontrarPlayer();
    }

    public void ReconfigurarCamera()
    {
        StartCoroutine(EsperarEConfigurarCamera());
    }

    void EncontrarPlayer()
    {
        // Manda a camera seguir o player
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            cam.Follow = player.transform;
        }
        else
        {
            Debug.LogWarning("Player não encontrado. Tentando novamente...");
        }
    }
}
