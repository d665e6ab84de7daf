/*
 * Animates a bar-shaped renderer filling toward a target value. Callers set a target with
 * setFillRate, addFillRate or setFillRateImmediate. After an optional start delay, Update eases
 * the displayed fill toward that target each frame. It then slides the object sideways and shifts
 * the shared material's texture offset to match. A linked particle emitter gets its energy back
 * only while the fill is moving, and an optional mode pulses the material colour while started.
 */
using UnityEngine;

public class ProfileBarController : MonoBehaviour
{

    /// <summary>
    /// Target the bar eases toward once the delay ends.
    /// </summary>
    public float initialFillRate = 1f;

    /// <summary>
    /// Scales the sideways slide per unit of fill, together with the object's x scale.
    /// </summary>
    public float multiplierScale = 10;
    public bool isOpponentProfileBar;
    public bool  isUserProfileBar;
    public float initialDelay;

    /// <summary>
    /// Lerp factor per frame, so speed depends on frame rate: from 0 toward 1 at 0.05 the fill
    /// reads 0.05, then 0.0975.
    /// </summary>
    public float smoothnessOfFillingRate = 0.05f; 

    public BarFillingDirection fillingDirection;
    public ParticleEmitter particleEmitterBarFilling;

    public bool isEchoLoginColorChanger;
    public Vector4 colorToChange;
    public float timeForColorChangeLoop;

    private float currentFillRate = 0f;
    private float nextFillRate = 0f;
    /// <summary>
    /// Starts at -1 so the first active frame applies visuals even when fill is 0.
    /// </summary>
    private float previousFillRate = -1f;
    private Vector3 initialLocalPosition; 

    private float offsetAccordingToFillRate = 0f;
    private bool isInitialValueSet = false;
    private bool isParticleEmitter = false;
    private bool isParticleEmitterEnerygMax = false;
    private float initialMinEnergy;
    private float initialMaxEnergy;

    private Vector3 currentPosition;

    public enum BarFillingDirection
    {
        leftToRight = 0,
        rightToLeft = 1
    }

    void Awake()
    {
        isInitialValueSet = false;

        // Remembers the emitter's configured energies before Initialize zeroes them, so they can
        // be restored while filling.
        isParticleEmitter = particleEmitterBarFilling ? true : false;
        if (isParticleEmitter)
        {
            this.initialMinEnergy = particleEmitterBarFilling.minEnergy;
            this.initialMaxEnergy = particleEmitterBarFilling.maxEnergy;
        }

        if (isEchoLoginColorChanger)
        {
            // Cached from the per-object material instance as the pulse's start colour.
            initialColor = renderer.material.GetVector("_Color") ;
        }

        Initialize();
    }

    void OnEnable()
    {
        // These write the shared material, so every renderer using it sees the change.
        renderer.sharedMaterial.mainTextureOffset = Vector2.one;
    }

    void OnDisable()
    {
        renderer.sharedMaterial.mainTextureOffset = Vector2.zero;
    }

    /// <summary>
    /// Constant extra offset added to the captured start position.
    /// </summary>
    public Vector3 offsetVectorPosition = new Vector3();

    void Initialize()
    {
        nextFillRate = initialFillRate;
        currentFillRate = 0;
        previousFillRate = -1;

        isParticleEmitter = particleEmitterBarFilling ? true : false;
        if (isParticleEmitter)
        {
            isParticleEmitterEnerygMax = false;
            particleEmitterBarFilling.minEnergy = 0;
            particleEmitterBarFilling.maxEnergy = 0;
        }

    }

    void Update()
    {
        if (initialDelay <= 0)
        {


            if (nextFillRate != currentFillRate)
            {
                currentFillRate = Mathf.Lerp(currentFillRate, nextFillRate, smoothnessOfFillingRate);
                // Snaps once within 0.001 so the equality check can end the animation.
                if (Mathf.Abs(nextFillRate - currentFillRate) < 0.001f)
                    currentFillRate = nextFillRate;
			

                // Energy is restored once when movement starts and zeroed once when it stops.
                if (isParticleEmitter && !isParticleEmitterEnerygMax)
                {
                    particleEmitterBarFilling.minEnergy = initialMinEnergy;
        			particleEmitterBarFilling.maxEnergy = initialMaxEnergy;
                    isParticleEmitterEnerygMax = true;
                }

            }
            else
            {
                if (isParticleEmitter && isParticleEmitterEnerygMax)
                {
                    particleEmitterBarFilling.minEnergy = 0;
                    particleEmitterBarFilling.maxEnergy = 0;
                    isParticleEmitterEnerygMax = false;
                }
            }

            // Captured on the first active frame, not in Awake, so the position after the delay is
            // used.
            if (previousFillRate != currentFillRate && !isInitialValueSet)
            {
                initialLocalPosition = transform.localPosition; 
                 isInitialValueSet = true;
            }


            if (previousFillRate != currentFillRate)
            {
                if (fillingDirection == BarFillingDirection.leftToRight)
                {
                    // Fill 0.25 gives -0.75: with x scale 1 and multiplier 10 the bar moves +7.5
                    // on x and the texture offset is -0.75; full fill gives 0 for both.
                    offsetAccordingToFillRate = Mathf.Clamp01(currentFillRate) - 1;
                    transform.localPosition = initialLocalPosition+offsetVectorPosition +
                                              new Vector3(-1 * offsetAccordingToFillRate * transform.localScale.x * multiplierScale, 0, 0);
                    renderer.sharedMaterial.mainTextureOffset = new Vector2(offsetAccordingToFillRate, 0);
                }
                else if (fillingDirection == BarFillingDirection.rightToLeft)
                {
                    // Fill 0.25 moves the bar +2.5 and sets texture offset 0.75.
                    offsetAccordingToFillRate = Mathf.Clamp01(currentFillRate);
                    transform.localPosition = initialLocalPosition + offsetVectorPosition +
                                              new Vector3(offsetAccordingToFillRate* transform.localScale.x * multiplierScale, 0, 0);
                    renderer.sharedMaterial.mainTextureOffset = new Vector2(1-offsetAccordingToFillRate, 0);
                }
                else
                {
                    Debug.LogError("Error Bar Filling ");
                }
                previousFillRate = currentFillRate;
               
            }

            if (isEchoLoginColorChanger && changeColor)
            {
                // PingPong runs 0 to T and back, so the colour cycles every 2T; with T = 2 the
                // blend is 0.5 at 1 s and again at 3 s.
                float lerpValue = Mathf.PingPong(Time.time, timeForColorChangeLoop) / timeForColorChangeLoop;
                tempColor = Vector4.Lerp(initialColor, colorToChange, lerpValue);



                renderer.material.SetVector("_Color", tempColor); 
            }
        } 
        else
        {
            initialDelay -= Time.deltaTime;
        }
    }

    private bool changeColor = false; 
    private Vector4 initialColor ;
    private Vector4 tempColor;
 
    private void PointEarn(int userCurrentPoint, int userMaxPointLimit)
    {
        // Casting first avoids integer division: 3 of 4 gives 0.75.
        nextFillRate = (float)userCurrentPoint / userMaxPointLimit;
    }

    /// <summary>
    /// Unclamped; visuals clamp to 0–1, but easing keeps heading to the raw target.
    /// </summary>
    public void addFillRate(float fillRate)
    {

        nextFillRate += fillRate;
    }

    /// <summary>
    /// Returns the displayed value, which lags the target.
    /// </summary>
    public float getFillRate()
    {

        return currentFillRate;
    }
    
    /// <summary>
    /// A positive smoothness replaces the rate for all later easing; zero keeps the current rate.
    /// </summary>
    public void setFillRate(float fillRate, float smoothness = 0.0f)
    {
        if (smoothness > 0.0f)
        {

            smoothnessOfFillingRate = smoothness;	
        }
        nextFillRate = fillRate;
    }

    /// <summary>
    /// Skips easing; visuals update on the next active frame if the value differs from the last
    /// drawn one.
    /// </summary>
    public void setFillRateImmediate(float fillRate)
    {
        nextFillRate = fillRate;
        currentFillRate = fillRate;
    }    
    
    public void startChangeColor()
    {
        if (isEchoLoginColorChanger)
        {
            changeColor = true;

        }
    }    
    /// <summary>
    /// Restores the cached colour on the shared material.
    /// </summary>
    public void stopChangeColor()
    {
        if (isEchoLoginColorChanger)
        {
            changeColor = false;

            renderer.sharedMaterial.SetVector("_Color", initialColor);
            
        }
    }
}
