/*
 * Keeps a slider health bar readable under a parent that flips or scales. Start records the bar's
 * world scale with x made positive, and LateUpdate resets the local scale each frame so that the
 * world scale stays at that value.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyHealthBar : MonoBehaviour
{
    public Slider Slider;
    private Vector3 desiredWorldScale;

    void Start()
    {
        Vector3 ls = transform.lossyScale;
        desiredWorldScale = new Vector3(Mathf.Abs(ls.x), ls.y, ls.z);
    }

    public void SetHealth(int health, int maxHealth)
    {
        Slider.gameObject.SetActive(true);
        Slider.maxValue = maxHealth;
        Slider.value = health;
    }
    
    void LateUpdate()
    {
        if (transform.parent == null) return;

        Vector3 p = transform.parent.lossyScale;

        // Near-zero parent scales fall back to 1 to avoid dividing by zero; with the parent
        // flipped to x scale -1 and a desired x of 1, the local x becomes -1, so the bar is not
        // mirrored.
        float px = Mathf.Abs(p.x) > 0.0001f ? p.x : 1f;
        float py = Mathf.Abs(p.y) > 0.0001f ? p.y : 1f;
        float pz = Mathf.Abs(p.z) > 0.0001f ? p.z : 1f;

        Vector3 localScale = new Vector3(
            desiredWorldScale.x / px,
            desiredWorldScale.y / py,
            desiredWorldScale.z / pz
        );

        transform.localScale = localScale;
    }
}
