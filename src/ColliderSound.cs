/*
 * Plays the configured MasterAudio sound each time an object tagged Player starts colliding with
 * this object.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class ColliderSound : MonoBehaviour
{
    [SerializeField] private string soundOnCollide; 

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            MasterAudio.PlaySoundAndForget(soundOnCollide);
        }
    }
}
