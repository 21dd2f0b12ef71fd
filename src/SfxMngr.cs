/*
 * Plays one-shot sound effects by category through the AudioSources in m_listAudioSource. The
 * static PlaySfxClip, PlaySfxImpact and PlaySfxUI look up MonoManager<SfxMngr>.Instance and hand
 * the enum to an instance method that maps it to an inspector-assigned clip or clip array. Array
 * entries go through Play(array, index), which plays the given index or a random clip, and every
 * path ends in Play(clip), which claims the first idle source. Awake sets the volume key before
 * RetrieveVolume, and SetVolume also drives the global listener volume.
 */
using UnityEngine;

public class SfxMngr : AudioMngr<SfxMngr> {
	// OneShot
	[SerializeField]
	private AudioClip[] m_listAlarm;
	[SerializeField]
	private AudioClip[] m_listBallWhoosh;
	[SerializeField]
	private AudioClip[] m_listCoinCollect;
	[SerializeField]
	private AudioClip[] m_listCountdown;
	[SerializeField]
	private AudioClip[] m_listFireworks;
	[SerializeField]
	private AudioClip[] m_listHit;
	[SerializeField]
	private AudioClip[] m_listPitch;
	[SerializeField]
	private AudioClip[] m_listVoFoul;
	[SerializeField]
	private AudioClip[] m_listVoOut;
	[SerializeField]
	private AudioClip[] m_listVoPlayBall;
	[SerializeField]
	private AudioClip[] m_listCrowdApplause;
	[SerializeField]
	private AudioClip[] m_listCrowdCheer;
	[SerializeField]
	private AudioClip[] m_listOrgan;
	[SerializeField]
	private AudioClip m_scoreboardStinger;
	[SerializeField]
	private AudioClip m_scoreboardTick;
	[SerializeField]
	private AudioClip m_slideWhistle;
	[SerializeField]
	private AudioClip m_crowdAww;
	[SerializeField]
	private AudioClip m_crowdBoo;

	// Impacts
	[SerializeField]
	private AudioClip[] m_listImpactAntenna;
	[SerializeField]
	private AudioClip[] m_listImpactBalloon;
	[SerializeField]
	private AudioClip[] m_listImpactBench;
	[SerializeField]
	private AudioClip[] m_listImpactBlimp;
	[SerializeField]
	private AudioClip[] m_listImpactBricks;
	[SerializeField]
	private AudioClip[] m_listImpactCar;
	[SerializeField]
	private AudioClip[] m_listImpactCoin;
	[SerializeField]
	private AudioClip[] m_listImpactConcrete;
	[SerializeField]
	private AudioClip[] m_listImpactGeneric;
	[SerializeField]
	private AudioClip[] m_listImpactGlassLarge;
	[SerializeField]
	private AudioClip[] m_listImpactGlassSmall;
	[SerializeField]
	private AudioClip[] m_listImpactGrass;
	[SerializeField]
	private AudioClip[] m_listImpactLamp;
	[SerializeField]
	private AudioClip[] m_listImpactLights;
	[SerializeField]
	private AudioClip[] m_listImpactMetalSmall;
	[SerializeField]
	private AudioClip[] m_listImpactMetalLarge;
	[SerializeField]
	private AudioClip[] m_listImpactSatellite;
	[SerializeField]
	private AudioClip[] m_listImpactTree;
	[SerializeField]
	private AudioClip[] m_listImpactWaterLarge;
	[SerializeField]
	private AudioClip[] m_listImpactWaterSmall;

	// UI

	[SerializeField]
	private AudioClip m_uiChallengeComplete; 
	[SerializeField]
	private AudioClip m_uiCardEquip;
	[SerializeField]
	private AudioClip m_uiCardUnequip;
	[SerializeField]
	private AudioClip m_uiCardsPurchase;
	[SerializeField]
	private AudioClip m_uiFanfareLose;
	[SerializeField]
	private AudioClip m_uiFanfareWin;
	[SerializeField]
	private AudioClip m_uiNegative;
	[SerializeField]
	private AudioClip m_uiNeutral;
	[SerializeField]
	private AudioClip m_uiPositive;
	[SerializeField]
	private AudioClip m_uiTally;
	[SerializeField]
	private AudioClip m_uiCoin;
	[SerializeField]
	private AudioClip m_uiBuck;
	[SerializeField]
	private AudioClip m_uiFanfareReward;
	[SerializeField]
	private AudioClip m_uiUnlockAppear;
	[SerializeField]
	private AudioClip m_uiUnlockSlice;
	[SerializeField]
	private AudioClip m_uiArrowHit;

	// Cards
	[SerializeField]
	private AudioClip m_uiCardsFuse;
	[SerializeField]
	private AudioClip m_uiCardsLand;
	[SerializeField]
	private AudioClip m_uiCardReveal;
	[SerializeField]
	private AudioClip m_uiCardUnveil;

	protected override void Awake()
	{
		base.Awake();

		// Set after base.Awake and before RetrieveVolume, so the key is already in place when
		// RetrieveVolume runs.
		m_keyPlayerPrefs = "sfxVolume";

		RetrieveVolume();
	}

	public override void SetVolume(float p_volume) {
		base.SetVolume(p_volume);
		// AudioListener.volume is Unity's global master volume, so this setting scales every
		// AudioSource heard through the listener, not just these effects.
		AudioListener.volume = (p_volume);
	}

	/// <summary>
	/// Any non-negative p_param picks that index; the default -1 or any other negative value picks
	/// at random.
	/// </summary>
	void Play(AudioClip[] p_listClip, int p_param=-1) {
		if (p_param >= 0) {
			PlaySpecific(p_listClip, p_param);
		}
		else {
			PlayRandom(p_listClip);
		}
	}

	void PlayRandom(AudioClip[] p_listClip) {
		// An empty array plays nothing. Random.Range with int bounds excludes the upper one, so a
		// length of 3 yields indices 0 to 2.
		int length = p_listClip.Length;
		if (length == 0) {
			return;
		}

		if (length == 1) {
			// A single clip is played directly without drawing a random number.
			Play(p_listClip[0]);
		}
		else {
			Play(p_listClip[Random.Range(0, length)]);
		}
	}

	void PlaySpecific(AudioClip[] p_listClip, int p_param) {
		if (p_listClip == null) {
			return;
		}

		int length = p_listClip.Length;
		// An out-of-range index is ignored without error: p_param 3 on a three-clip array plays
		// nothing.
		if (p_param < 0 || p_param>=length) {
			return;
		}

		Play(p_listClip[p_param]);
	}

	/// <summary>
	/// Null entries, such as an unassigned inspector slot, play nothing.
	/// </summary>
	void Play(AudioClip p_clip) {
		if (p_clip == null) {
			return;
		}

		// Playing sources are never interrupted. The clip goes to the first idle source in list
		// order, and if every source is busy it is dropped, so the pool size caps how many effects
		// overlap.
		int length = m_listAudioSource.Length;
		AudioSource audioSource;
		for (int i=0; i < length; i++) {
			audioSource = m_listAudioSource[i];
			if (!audioSource.isPlaying) {
				// The idle source's previous clip is replaced each time, so a source holds
				// whatever it played last.
				audioSource.clip = p_clip;
				audioSource.Play();
				break;
			}
		}
	}

	// OneShot
	void PlayClip(SfxClipType p_clipType, int p_param=-1) {
		// Array-backed types pass p_param through; single-clip types ignore it.
		switch (p_clipType) {
		case SfxClipType.BallWhoosh:
			Play(m_listBallWhoosh, p_param);
			break;


		case SfxClipType.Countdown:
			Play(m_listCountdown, p_param);
			break;
		case SfxClipType.Fireworks:
			Play(m_listFireworks, p_param);
			break;
		case SfxClipType.Hit:
			Play(m_listHit, p_param);
			break;
		case SfxClipType.Pitch:
			Play(m_listPitch, p_param);
			break;
		case SfxClipType.VoFoul:
			Play(m_listVoFoul, p_param);
			break;
		case SfxClipType.VoOut:
			Play(m_listVoOut, p_param);
			break;
		case SfxClipType.VoPlayBall:
			Play(m_listVoPlayBall, p_param);
			break;
		case SfxClipType.CrowdApplause:
			Play(m_listCrowdApplause, p_param);
			break;
		case SfxClipType.CrowdCheer:
			Play(m_listCrowdCheer, p_param);
			break;
		case SfxClipType.Organ:
			Play(m_listOrgan, p_param);
			break;
		case SfxClipType.ScoreboardStinger:
			// Stinger, tick, whistle, aww and boo are single clips, so p_param has no effect on
			// them.
			Play(m_scoreboardStinger);
			break;
		case SfxClipType.ScoreboardTick:
			Play(m_scoreboardTick);
			break;
		case SfxClipType.SlideWhistle:
			Play(m_slideWhistle);
			break;
		case SfxClipType.CrowdAww:
			Play(m_crowdAww);
			break;
		case SfxClipType.CrowdBoo:
			Play(m_crowdBoo);
			break;
		// Any SfxClipType value without a case falls here and plays nothing.
		default:
			break;
		}
	}

	// Impacts
	void PlayImpact(SfxImpactType p_impactType, int p_param=-1) {
		// Impact arrays follow the same index-or-random rule as the one-shot arrays.
		switch (p_impactType) {
		// Alarm clips come from m_listAlarm, declared among the one-shot fields but reached only
		// from here.
		case SfxImpactType.Alarm:
			Play(m_listAlarm, p_param);
			break;
		case SfxImpactType.Antenna:
			Play(m_listImpactAntenna, p_param);
			break;
		case SfxImpactType.Balloon:
			Play(m_listImpactBalloon, p_param);
			break;
		case SfxImpactType.Bench:
			Play(m_listImpactBench, p_param);
			break;
		case SfxImpactType.Blimp:
			Play(m_listImpactBlimp, p_param);
			break;
		case SfxImpactType.Bricks:
			Play(m_listImpactBricks, p_param);
			break;
		case SfxImpactType.Car:
			Play(m_listImpactCar, p_param);
			break;
		case SfxImpactType.Coin:
			Play(m_listImpactCoin, p_param);
			break;
		case SfxImpactType.Concrete:
			Play(m_listImpactConcrete, p_param);
			break;
		case SfxImpactType.Generic:
			Play(m_listImpactGeneric, p_param);
			break;
		case SfxImpactType.GlassLarge:
			Play(m_listImpactGlassLarge, p_param);
			break;
		case SfxImpactType.GlassSmall:
			Play(m_listImpactGlassSmall, p_param);
			break;
		case SfxImpactType.Grass:
			Play(m_listImpactGrass, p_param);
			break;
		case SfxImpactType.Lamp:
			Play(m_listImpactLamp, p_param);
			break;
		case SfxImpactType.Lights:
			Play(m_listImpactLights, p_param);
			break;
		case SfxImpactType.MetalLarge:
			Play(m_listImpactMetalLarge, p_param);
			break;
		case SfxImpactType.MetalSmall:
			Play(m_listImpactMetalSmall, p_param);
			break;
		case SfxImpactType.Satellite:
			Play(m_listImpactSatellite, p_param);
			break;
		case SfxImpactType.Trees:
			Play(m_listImpactTree, p_param);
			break;
		case SfxImpactType.WaterLarge:
			Play(m_listImpactWaterLarge, p_param);
			break;
		case SfxImpactType.WaterSmall:
			Play(m_listImpactWaterSmall, p_param);
			break;
		default:
			break;
		}
	}

	// UI
	void PlayUi(SfxUiType p_uiType) {
		// Every UI type maps to one clip, which is why PlayUi and PlaySfxUI take no index.
		switch (p_uiType) {
		// Button and Neutral both play m_uiNeutral.
		case SfxUiType.Button:
			Play(m_uiNeutral);
			break;
		case SfxUiType.ChallengeComplete:
			Play(m_uiChallengeComplete);
			break;
		case SfxUiType.CardEquip:
			Play(m_uiCardEquip);
			break;
		case SfxUiType.CardUnequip:
			Play(m_uiCardUnequip);
			break;
		case SfxUiType.CardsPurchase:
			Play(m_uiCardsPurchase);
			break;
		case SfxUiType.FanfareLose:
			Play(m_uiFanfareLose);
			break;
		case SfxUiType.FanfareWin:
			Play(m_uiFanfareWin);
			break;
		case SfxUiType.Negative:
			Play(m_uiNegative);
			break;
		case SfxUiType.Neutral:
			Play(m_uiNeutral);
			break;
		case SfxUiType.Positive:
			Play(m_uiPositive);
			break;
		case SfxUiType.Tally:
			Play(m_uiTally);
			break;
		case SfxUiType.Coin:
			Play(m_uiCoin);
			break;
		case SfxUiType.Buck:
			Play(m_uiBuck);
			break;
		case SfxUiType.FanfareReward:
			Play(m_uiFanfareReward);
			break;
		case SfxUiType.UnlockAppear:
			Play(m_uiUnlockAppear);
			break;
		case SfxUiType.UnlockSlice:
			Play(m_uiUnlockSlice);
			break;
		case SfxUiType.ArrowHit:
			Play(m_uiArrowHit);
			break;
		case SfxUiType.CardsFuse:
			Play(m_uiCardsFuse);
			break;
		case SfxUiType.CardsLand:
			Play(m_uiCardsLand);
			break;
		case SfxUiType.CardReveal:
			Play(m_uiCardReveal);
			break;
		case SfxUiType.CardUnveil:
			Play(m_uiCardUnveil);
			break;
		default:
			break;
		}
	}



	// Calling methods
	public static void PlaySfxClip(SfxClipType p_clipType, int p_param=-1) {
		// When MonoManager<SfxMngr>.Instance is null the request is dropped silently, so callers
		// need no null check of their own.
		if (MonoManager<SfxMngr>.Instance == null) {
			return;
		}

		MonoManager<SfxMngr>.Instance.PlayClip(p_clipType, p_param);
	}

	/// <summary>
	/// An index such as 2 forces the third clip of that impact's array, while -1 picks a random
	/// one.
	/// </summary>
	public static void PlaySfxImpact(SfxImpactType p_impactType, int p_param=-1) {
		if (MonoManager<SfxMngr>.Instance == null) {
			return;
		}

		MonoManager<SfxMngr>.Instance.PlayImpact(p_impactType, p_param);
	}

	public static void PlaySfxUI(SfxUiType p_uiType) {
		if (MonoManager<SfxMngr>.Instance == null) {
			return;
		}

		MonoManager<SfxMngr>.Instance.PlayUi(p_uiType);
	}
}
