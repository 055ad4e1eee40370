/*
 * Keeps the fire particle systems hidden until the Health on the root object dies, then shows and
 * plays all of them; ResetFX hides and stops them again. The death handler is added in Start and
 * removed in OnDestroy.
 */
using UnityEngine;

public class PlayDeathFX : MonoBehaviour
{
    public ParticleSystem[] fire;

    private void Start()
    {
        // Only the root object is searched, so a Health elsewhere in the hierarchy is not found,
        // and then the fires never play.
        Health health = transform.root.GetComponent<Health>();

        if (health != null)
        {
            health.OnDeath += PlayDeathFX_onDeath;
        }

        for (int x = 0; x < fire.Length; x++)
        {
            fire[x].gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        Health health = transform.root.GetComponent<Health>();

        if (health != null)
        {
            health.OnDeath -= PlayDeathFX_onDeath;
        }
    }

    public void ResetFX()
    {
        for (int x = 0; x < fire.Length; x++)
        {
            fire[x].gameObject.SetActive(false);

            // Deactivating and stopping together means a later death starts each effect fresh.
            fire[x].Stop();
        }
    }

    private void PlayDeathFX_onDeath()
    {
        for (int x = 0; x < fire.Length; x++)
        {
            fire[x].gameObject.SetActive(true);

            fire[x].Play();
        }
    }
}
