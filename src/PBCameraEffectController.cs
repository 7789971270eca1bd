/*
 * Drives camera post effects from gameplay: callers reach the component through the static
 * Instance, set in Start, then either flash chromatic aberration, which relaxes back over time, or
 * set the vintage filter's style and strength.
 */
using Colorful;
using UnityEngine;
using DG.Tweening;

public class PBCameraEffectController : MonoBehaviour
{
	public ChromaticAberration chromaticAbe;
	public Vector3 chromaticTargetValue;
	/// <summary>
	/// Stays null until this component's Start has run.
	/// </summary>
	public static PBCameraEffectController Instance;

	public VintageFast vin;

	void Start()
    {
		Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        
    }


	public void ChromaticEffectForDuration( float d )
	{
		chromaticAbe.RedRefraction= chromaticTargetValue.x;
		chromaticAbe.GreenRefraction = chromaticTargetValue.y;
		chromaticAbe.BlueRefraction = chromaticTargetValue.z;

		// Each channel tweens independently from its target back to 1 over d seconds.
		DOTween.To( ()=> chromaticAbe.RedRefraction, x=> chromaticAbe.RedRefraction= x, 1, d);
		DOTween.To(() => chromaticAbe.GreenRefraction, x => chromaticAbe.GreenRefraction = x, 1, d);
		DOTween.To(() => chromaticAbe.BlueRefraction, x => chromaticAbe.BlueRefraction = x, 1, d);
	}

	public void TryStyleForLevel( int v )
	{
		int seed = Random.seed;
		Random.seed = v;
		int rand = Random.Range( 0, 25 );

		vin.Filter = (Vintage.InstragramFilter)rand;
		vin.Amount = Random.Range( 0.2f, 0.5f );


		// Restores the saved seed so the level seed does not affect later random calls elsewhere.
		Random.seed = seed;
		vin.Filter =  Vintage.InstragramFilter.F1977;
		vin.Amount = 0.35f;
	}

	public void setStyle5()
	{
		vin.Filter = Vintage.InstragramFilter.Amaro;
		vin.Amount = 1;
	}


}
