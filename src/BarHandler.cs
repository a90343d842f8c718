/*
 * Drives a floating three-part health bar that follows a unit or building and faces the world
 * camera. Init must run first: it finds the child sprites and can clone them into a second
 * reinforcement bar placed above. Callers push new values through SetBarNewValue or
 * SetBarNewValues, and each push resets the damage timer. In battle mode, Update fades the bar out
 * once there has been no update and no armour or heal effect for a while. Armour and heal card
 * effects run as looping NGUI tweens on the shield background and foreground sprites.
 */
using UnityEngine;
using System.Collections;

public class BarHandler : MonoBehaviour
{
	private static readonly	float			armorHealthMaxAlpha			= 1.0f;

	private static readonly	float			armorHealthMinAlpha			= 0.0f;

	/// <summary>
	/// The shield pulse ping-pongs alpha between the two bounds above, each leg taking this long;
	/// the same value sets the delay before the reinforcement bar is destroyed.
	/// </summary>
	private static readonly	float			armorHealthTweenTime		= 0.5f;

	private static readonly	Color32			healingOverSaturation		= new Color32(255,255,255,255);

	/// <summary>
	/// A battle bar fades out once this many seconds pass after the last value update; for example,
	/// an update at 10 s hides it after 15 s.
	/// </summary>
	private static readonly	float			damageShowTime				= 5.0f;
	private static readonly	float			fadeTime					= 0.3f;

	private Transform						unitOrBuildingToFollow;
	private bool							isInited;
	private Camera							worldCam;
	
	private bool							isBattleBar;
	private bool							isBattleBarHidden;
	private float							lastDamageTime;

	private Transform[]						foreGrounds;
	private Transform						backGround;
	private Transform						shieldBackGround;

	private readonly Vector3				reinforcementBarOffset=new Vector3(0,20,0);
	private Transform[]						reinforcementForeGrounds;
	private Transform						reinforcementBackGround;

	/// <summary>
	/// Overwritten in Init with the first foreground sprite's colour, and restored after a heal
	/// tint.
	/// </summary>
	private Color32							startColor = new Color32(255,255,255,255);
	
	private UISprite[]						cachedUiSprites;
	private UISprite[]						cachedReinforcementUiSprites;

	private bool							isArmourCardEffectVisible;
	private bool							isHealCardEffectVisible;

	private bool							isFortifyBarDestructionStarted;
	/// <summary>
	/// Stays true until the first value update, letting the fortify removal know whether the bar
	/// was emptied by its very first hit.
	/// </summary>
	private bool							wasItFirstHit=true;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	void Update()
	{
		if(!this.isInited) { return; }
		
		// isBattleBarHidden is set before fading so the fade runs once; UpdateLastDamageTime
		// clears it and fades the bar back in.
		if(this.isBattleBar && !this.isBattleBarHidden && Time.time > (this.lastDamageTime+damageShowTime) && !this.isArmourCardEffectVisible && !this.isHealCardEffectVisible)
		{
			this.isBattleBarHidden=true;
			FadeOut();
		}
	}
	
	/// <summary>
	/// Expects children named "Foreground 1" to "Foreground 3", "Background" and
	/// "BackgroundShield". Update and LateUpdate do nothing until this sets isInited.
	/// </summary>
	public void Init(Transform follow, Camera worldCamera, bool showBuildingReinforcementBar=false)
	{
		this.unitOrBuildingToFollow=follow;
		this.worldCam=worldCamera;
		
		foreGrounds				= new Transform[3];
		cachedUiSprites			= new UISprite[3];
		for(int i=0;i < 3;i++)
		{
			this.foreGrounds[i]	= transform.FindChild("Foreground "+(i+1));
			this.cachedUiSprites[i]=this.foreGrounds[i].GetComponent<UISprite>();
		}
		
		this.backGround=transform.Find("Background");
		this.shieldBackGround=transform.Find("BackgroundShield");
		this.shieldBackGround.gameObject.SetActive(false);
		this.startColor = cachedUiSprites[0].color;
		
		if(showBuildingReinforcementBar)
		{
			this.reinforcementForeGrounds	= new Transform[3];
			this.cachedReinforcementUiSprites=new UISprite[3];
			
			for(int i=0;i < 3;i++)
			{
				// Each reinforcement piece is a clone of the matching health piece under the same
				// parent, shifted by reinforcementBarOffset and recoloured.
				this.reinforcementForeGrounds[i]					= NGUITools.AddChild(this.foreGrounds[i].parent.gameObject, this.foreGrounds[i].gameObject).transform;
				this.cachedReinforcementUiSprites[i]				= this.reinforcementForeGrounds[i].GetComponent<UISprite>();
				this.reinforcementForeGrounds[i].localPosition		= this.foreGrounds[i].localPosition+this.reinforcementBarOffset;
				this.cachedReinforcementUiSprites[i].color			= ColorHelper.battleFortifyBlue;
			}
			
			this.reinforcementBackGround						= NGUITools.AddChild(this.backGround.parent.gameObject, this.backGround.gameObject).transform;
			this.reinforcementBackGround.localPosition			= this.backGround.localPosition+this.reinforcementBarOffset;

		}
		
		isInited=true;
	}
	
	public void ChangeToBattleBar()
	{
		isBattleBar=true;
		this.lastDamageTime=Time.time;
	}
	
	private void UpdateLastDamageTime()
	{
		this.lastDamageTime	= Time.time;
		
		if(isBattleBarHidden) 
		{
			isBattleBarHidden	= false;
			FadeIn();
		}
	}
	
	public void SetBarNewValue(float newHealthValue, bool showArmourCardEffect)
	{
		GUIHelper.SetValueForThreePartBar(this.cachedUiSprites, newHealthValue);
		UpdateLastDamageTime();
		
		// The shield effect is toggled only when the requested state differs from the current one,
		// so repeated updates keep a single running tween.
		if(showArmourCardEffect && this.isArmourCardEffectVisible == false) 
		{
			ShowArmorCardEffect();
			this.isArmourCardEffectVisible=true;
		}
		else if(showArmourCardEffect == false && this.isArmourCardEffectVisible == true)
		{
			HideArmorCardEffect();
			this.isArmourCardEffectVisible=false;
		}

		wasItFirstHit = false;
	}
	
	public void SetBarNewValues(float newHealthValue, float newReinforcementValue)
	{
		GUIHelper.SetValueForThreePartBar(this.cachedUiSprites, newHealthValue);
		UpdateLastDamageTime();
		
		// Once removal starts, later reinforcement values are ignored. StartCoroutine runs the
		// coroutine up to its first yield at once, so the flag is already set when this returns
		// and removal cannot start twice.
		if(this.isFortifyBarDestructionStarted == false && this.reinforcementForeGrounds != null)
		{
			GUIHelper.SetValueForThreePartBar(this.cachedReinforcementUiSprites, newReinforcementValue);
			
			if(newReinforcementValue < 0.01f) 
			{
				StartCoroutine(DoDelayedFortifyBarRemoval(this.wasItFirstHit));
			}
		}

		wasItFirstHit = false;
	}
	
	private IEnumerator DoDelayedFortifyBarRemoval(bool wasFirstHit)
	{
		this.isFortifyBarDestructionStarted=true;
		
		// When the very first hit empties the bar, it is shown full for one frame before being set
		// to zero.
		if(wasFirstHit)
		{
			GUIHelper.SetValueForThreePartBar(this.cachedReinforcementUiSprites, 1f);
			yield return null;
		}

		GUIHelper.SetValueForThreePartBar(this.cachedReinforcementUiSprites, 0f);
		yield return new WaitForSeconds(armorHealthTweenTime);
			
		for(int i=0;i < 3;i++)
		{
			NGUITools.Destroy(this.reinforcementForeGrounds[i].gameObject);
		}
			
		NGUITools.Destroy(this.reinforcementBackGround.gameObject);
			
		// Cleared so the fade and update methods, which test reinforcementForeGrounds for null,
		// skip the destroyed bar.
		this.cachedReinforcementUiSprites=null;
		this.reinforcementForeGrounds=null;
	}
	
	public void EndArmorCardEffect()
	{
		this.isArmourCardEffectVisible=false;
		HideArmorCardEffect();
	}
	
	private void ShowArmorCardEffect()
	{
		this.shieldBackGround.gameObject.SetActive(true);
		StartArmorBarAlphaTween();
	}
	
	private void HideArmorCardEffect()
	{
		StopArmorBarAlphaTween();
		this.shieldBackGround.gameObject.SetActive(false);
	}
	
	private void LateUpdate()
	{
		if(!this.isInited) { return; }
		
		// A destroyed target compares equal to null in Unity, so the bar removes itself along with
		// its target.
		if(this.unitOrBuildingToFollow == null)
		{
			Destroy(this.gameObject);
			return;
		}
		
		transform.rotation=this.worldCam.transform.rotation;
		// The bar sits two units back along the camera's view direction, toward the camera, so it
		// draws in front of the model.
		transform.position=this.unitOrBuildingToFollow.transform.position + (-this.worldCam.transform.forward * 2);
	}
	
	private void FadeOut()
	{
		if(this.foreGrounds!=null)
		{
			for(int i=0;i < 3;i++)
			{
				TweenAlpha.Begin(this.foreGrounds[i].gameObject,fadeTime,0);
			}
		}
		
		if(this.reinforcementForeGrounds!=null)
		{
			for(int i=0;i < 3;i++)
			{
				TweenAlpha.Begin(this.reinforcementForeGrounds[i].gameObject,fadeTime,0);
			}
		}


        if (this.backGround!=null) TweenAlpha.Begin(this.backGround.gameObject, fadeTime, 0);

        if (this.reinforcementBackGround != null) TweenAlpha.Begin(this.reinforcementBackGround.gameObject, fadeTime, 0);
		StopArmorBarAlphaTween();
	}
	
	private void FadeIn()
	{
		if(this.foreGrounds!=null)
		{
			for(int i=0;i < 3;i++)
			{
				// Reusing an existing tween from its current value reverses a half-finished
				// fade-out without jumping to full alpha.
				TweenAlpha tempTa=this.foreGrounds[i].GetComponent<TweenAlpha>();
				
				if(tempTa != null)
				{
					ModifyFadeInTweenAlpha(tempTa);
				}
				else
				{
					TweenAlpha.Begin(this.foreGrounds[i].gameObject,fadeTime,1);
				}
			}
		}
		
		if(this.reinforcementForeGrounds!=null)
		{
			for(int i=0;i < 3;i++)
			{
				TweenAlpha tempTa=this.reinforcementForeGrounds[i].GetComponent<TweenAlpha>();
				
				if(tempTa != null)
				{
					ModifyFadeInTweenAlpha(tempTa);
				}
				else
				{
					TweenAlpha.Begin(this.reinforcementForeGrounds[i].gameObject,fadeTime,1);
				}
			}
		}

		
		if(this.backGround!=null)
		{
			TweenAlpha tempTa=this.backGround.GetComponent<TweenAlpha>();
			
			if(tempTa != null)
			{
				ModifyFadeInTweenAlpha(tempTa);
			}
			else
			{
				TweenAlpha.Begin(this.backGround.gameObject,fadeTime,1);
			}
		}
		
		if(this.reinforcementBackGround!=null)
		{
			TweenAlpha tempTa=this.reinforcementBackGround.GetComponent<TweenAlpha>();
			
			if(tempTa != null)
			{
				ModifyFadeInTweenAlpha(tempTa);
			}
			else
			{
				TweenAlpha.Begin(this.reinforcementBackGround.gameObject,fadeTime,1);
			}
		}
		
		// The shield pulse stopped by FadeOut is restarted if the armour effect is still active.
		if(this.shieldBackGround != null && this.isArmourCardEffectVisible)
		{
			StartArmorBarAlphaTween();
		}
	}
	
	private void ModifyFadeInTweenAlpha(TweenAlpha taTemp)
	{
		taTemp.from=taTemp.value;
		taTemp.to=1;
		taTemp.duration=fadeTime;
		
		taTemp.PlayForward();
	}
	
	/*
	 * Heal card 
	 */
	
	private int healEffectId;
	
	public void StartHealingEffect(float duration)
	{
		StartHealthBarAlphaTween();
		isHealCardEffectVisible=true;
		// Each heal bumps the id so older waits exit. For example, with a 5 s heal at 0 s and
		// another at 3 s, the first wait sees id 1 against 2 at 5 s and stops, and the tint ends
		// at 8 s.
		healEffectId++;
		
		StartCoroutine(WaitAndEndHealEffect(duration));
	}
	
	private IEnumerator WaitAndEndHealEffect(float waitTime)
	{
		int myHealEffectId = healEffectId;
		yield return new WaitForSeconds(waitTime);
		
		if(myHealEffectId != healEffectId) { yield break; }
		
		isHealCardEffectVisible=false;
		StopHealthBarAlphaTween();
	}
	
	private void StartHealthBarAlphaTween()
	{
		if(this.foreGrounds != null)
		{
			for(int i=0;i < this.foreGrounds.Length;i++)
			{
				TweenColor tc = TweenColor.Begin(this.foreGrounds[i].gameObject, armorHealthTweenTime, healingOverSaturation);
				tc.style=UITweener.Style.PingPong;
			}
		}
	}
	
	private void StopHealthBarAlphaTween()
	{
		if(this.foreGrounds != null)
		{
			for(int i=0;i < this.foreGrounds.Length;i++)
			{
				TweenColor tc = this.foreGrounds[i].GetComponent<TweenColor>();
				if(tc!=null)
					Destroy(tc);
				// The colour is reset to startColor because destroying the tween leaves the sprite
				// at whatever tint it had reached.
				cachedUiSprites[i].color = startColor;
			}
		}
	}
	
	/*
	 * ARMOR CARD
	 */
	
	private void StartArmorBarAlphaTween()
	{
		// Skipped while a TweenAlpha is already on the shield, so tweens do not stack.
		if(this.shieldBackGround != null && this.shieldBackGround.GetComponent<TweenAlpha>() == null)
		{
			this.shieldBackGround.GetComponent<UISprite>().alpha = armorHealthMaxAlpha;
			TweenAlpha ta = TweenAlpha.Begin(this.shieldBackGround.gameObject, armorHealthTweenTime, armorHealthMinAlpha);
			ta.style=UITweener.Style.PingPong;		
		}
	}
	
	private void StopArmorBarAlphaTween()
	{
		if(this.shieldBackGround != null && this.shieldBackGround.GetComponent<TweenAlpha>() != null)
		{
			Destroy(this.shieldBackGround.GetComponent<TweenAlpha>());
		}
	}
}
