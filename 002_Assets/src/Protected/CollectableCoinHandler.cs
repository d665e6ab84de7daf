/*
 * Makes a coin collectable by tapping it on a touch screen. Start subscribes to
 * MatchManager.GameEnded and opens collection 0.2 s later. Update then tests each new touch
 * against the coin's screen position; a hit adds one gold, spawns the particle, plays a sound and
 * moves the coin up before it is recycled a second later. When the game ends, the coin spawns the
 * particle and is recycled at once, and OnDestroy removes the subscription.
 */
using UnityEngine;

public class CollectableCoinHandler : MonoBehaviour {
    public AudioClip[] CoinSoundFXList;
    public ParticleSystem ShinyParticle;
    /// <summary>
    /// Starts true so that taps are ignored until StartCollecting runs. It is set true again on the
    /// first hit, so a coin counts only once.
    /// </summary>
    private bool CoinClaimed = true;
    private void Start()
    {
        MatchManager.GameEnded += HandleGameEnded;
        base.Invoke("StartCollecting", 0.2f);
    }

    private void StartCollecting()
    {
        this.CoinClaimed = false;
    }

    private void OnDestroy()
    {
        MatchManager.GameEnded -= HandleGameEnded;
    }

    private void HandleGameEnded()
    {
        this.ShinyParticle.Spawn<ParticleSystem>(base.transform.position);
        this.Recycle<CollectableCoinHandler>();
    }

    private void OnCollisionEnter(Collision collision)
    {
            // Collisions with objects on layer 11 make no sound; any other contact plays a random
            // clip.
            if (collision.gameObject.layer == 11)
            {
                return;
        }
        AudioSource.PlayClipAtPoint(this.CoinSoundFXList[UnityEngine.Random.Range(0, this.CoinSoundFXList.Length)], Vector3.zero);
    }

    private void Update()
    {
        if (this.CoinClaimed)
        {
            return;
        }
        else
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase != TouchPhase.Began)
                {
                    continue;
                }
                Vector3 screenPos = Camera.main.WorldToScreenPoint(base.transform.position);
                float touchDistance = (touch.position - (Vector2)screenPos).magnitude;
                // The hit radius scales with screen width: 70 px at 1024 wide, 140 px at 2048
                // wide.
                if (touchDistance < 70f * Screen.width / 1024f)
                {
                    this.CoinClaimed = true;
                    MatchManager.CollectedGold++;
                    this.ShinyParticle.Spawn<ParticleSystem>(base.transform.position);
                    this.FlyToSky();
                    break;
                }
            }
            return;
        }
    }
    private void FlyToSky()
    {
        AudioSource.PlayClipAtPoint(this.CoinSoundFXList[UnityEngine.Random.Range(0, this.CoinSoundFXList.Length)], Vector3.zero);
        base.rigidbody.isKinematic = true;
        base.GetComponentInChildren<Collider>().enabled = false;
        iTween.MoveBy(base.gameObject, new Vector3(2f, 20f, 0f), 2f);
        // The string must match the method name DestoyMe exactly.
        base.Invoke("DestoyMe", 1f);
    }

    private void DestoyMe()
    {
        this.Recycle<CollectableCoinHandler>();
    }

}
