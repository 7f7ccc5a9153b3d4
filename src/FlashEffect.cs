/*
 * Flashes a sprite by driving its material's flash color and flash amount properties. Awake caches
 * the renderer's material, and each Flash call restarts a coroutine that sets the amount to 1 and
 * fades it linearly to 0 over flashDuration.
 */
using System.Collections;
using UnityEngine;

public class FlashEffect : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Color flashColor = Color.white;
    [SerializeField] private float flashDuration = 0.25f;
    private Material material;
    
    private static readonly string FlashColorProp = "_FlashColor";
    private static readonly string FlashAmountProp = "_FlashAmount";

    private void Awake()
    {
        if (spriteRenderer == null)
            spriteRenderer = GetComponent<SpriteRenderer>();

        // Reading SpriteRenderer.material gives this renderer its own material instance, so the
        // flash affects only this sprite.
        material = spriteRenderer.material;
        material.SetColor(FlashColorProp, flashColor);
    }

    public void Flash()
    {
        // Stopping any running fade lets a new hit restart the flash from full strength instead of
        // two fades competing.
        StopAllCoroutines();
        StartCoroutine(DoFlash());
    }

    private IEnumerator DoFlash()
    {
        material.SetColor(FlashColorProp, flashColor);
        material.SetFloat(FlashAmountProp, 1f);

        float elapsed = 0f;
        while (elapsed < flashDuration)
        {
            elapsed += Time.deltaTime;
            // With a duration of 0.25 and 0.1 seconds elapsed, the amount is 1 - 0.4 = 0.6.
            float f = Mathf.Lerp(1f, 0f, elapsed / flashDuration);
            material.SetFloat(FlashAmountProp, f);
            yield return null;
        }

        material.SetFloat(FlashAmountProp, 0f);
    }
}
