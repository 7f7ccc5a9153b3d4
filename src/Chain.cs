using UnityEngine;

public class Chain : MonoBehaviour
{
    [Header ("Swing Settings")]
    public float swingAngle = 5f;  // Quantos graus a corrente vai balançar
    public float swingSpeed = 1f;  // Velocidade do balanço
    public float swingFrequency = 1f;  // Frequência do balanço

    private float time;
    private float randomOffset;

    void Start()
    {
        // A random phase per chain keeps neighbouring chains from swinging in sync.
        randomOffset = Random.Range(0f, Mathf.PI * 2);
    }

    void Update()
    {
        time += Time.deltaTime * swingSpeed;
        
        // Aplica a rotação para dar efeito de balanço
        float angle = swingAngle * Mathf.Sin(time * swingFrequency + randomOffset);
        transform.localRotation = Quaternion.Euler(0, 0, angle);
    }
}
