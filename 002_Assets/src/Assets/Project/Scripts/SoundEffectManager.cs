/*
 * Plays game sounds by posting named AkSoundEngine events and setting RTPC values through one
 * persistent instance, reachable as SoundEffectManager.instance. Awake keeps the first instance,
 * marks it to survive scene loads and destroys any later copy. Almost every public method is a
 * one-line wrapper that hands a fixed event name to playEvent, which logs at debug level and posts
 * on this manager's own game object. Several sounds are ended by posting a separate named stop
 * event. buttonHold picks one of five events by progress, playRawEvent accepts any name, and the
 * low-pass pair and getRTPC go through the RTPC calls.
 */
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using UnityEngine;

public class SoundEffectManager : MonoBehaviour
{

	/// <summary>
	/// Set by the first instance to wake; it stays valid across scene loads because that object is
	/// kept by DontDestroyOnLoad.
	/// </summary>
	public static SoundEffectManager instance { get; private set; }
	/// <summary>
	/// Assigned in Awake and used by playEvent and setRTPC, so no sound can be posted through this
	/// instance before its Awake has run.
	/// </summary>
	private CLogger logger;

	// Use this for initialization
	void Start()
	{

	}

	/// <summary>
	/// Protected and virtual, so a subclass can override the singleton setup.
	/// </summary>
	protected virtual void Awake()
	{
		logger = CLogManager.Instance.GetLogger(this);

		// A second copy destroys its own game object. The return matters because Destroy only
		// takes effect later in the frame; without it, the copy would replace instance and also be
		// kept across loads.
		if (instance != null)
		{
			logger.Info("Found more than one Sound Effect Manager in the scene. Destroying the newest one.");
			Destroy(this.gameObject);
			return;
		}

		instance = this;
		// Keeps this game object alive across scene changes; it is the emitter for every event
		// posted without a target.
		DontDestroyOnLoad(this.gameObject);
	}


	public void greedDeityAmbience()
	{
		// Each wrapper below posts one fixed event name on this manager's object through
		// playEvent, and the playing ID that comes back is dropped.
		playEvent("Greed_Deity_Ambience");
	}

	public void greedDeityAmbienceStop()
	{
		// Stopping is done by posting a second named event on the same object rather than by using
		// an ID from the start call, so start and stop must reach the same emitter, which they
		// always do here.
		playEvent("Greed_Deity_Ambience_Stop");
	}

	public void laserSound()
	{
		playEvent("Weapon_Laser_Fire");
	}

	public void cannonSound()
	{
		playEvent("Weapon_Cannon_Fire");
	}

	public void plasmaSound()
	{
		playEvent("Weapon_Plasma_Fire");
	}

	public void missileSound()
	{
		playEvent("Weapon_Missile_Fire");
	}

	public void clusterMinesSound()
	{
		playEvent("Weapon_Cluster_Mines_Fire");
	}

	public void pulseLaserSound()
	{
		playEvent("Weapon_PulseLaser_Fire");
	}

	public void gatlingSpinStart()
	{
		// Gatling spin start and stop are paired the same way as the ambience events above.
		playEvent("Weapon_Gatling_Spin_Start");
	}

	public void gatlingSpinStop()
	{
		playEvent("Weapon_Gatling_Spin_Stop");
	}

	public void gatlingSound()
	{
		playEvent("Weapon_Gatling_Fire");
	}

	public void squidAoeExplosion()
	{
		playEvent("Enemy_Squid_Plasma_Explosion");
	}

	public void cloneyAttack()
	{
		playEvent("Enemy_Cloney_Attack");
	}

	public void spideyAttack()
	{
		playEvent("Enemy_Spidey_Attack");
	}

	public void cloneyDuplicate()
	{
		playEvent("Enemy_Cloney_Replicate");
	}

	public void targetSelf()
	{
		playEvent("Targeting_Self");
	}

	public void targetFriendly()
	{
		playEvent("Targeting_Friendly");
	}

	public void targetEnemy()
	{
		playEvent("Targeting_Enemy");
	}

	public void openPortals()
	{
		playEvent("Portal_Open");
	}

	public void enemySpawn()
	{
		playEvent("Enemy_Spawn");
	}

	public void enemyInstantSpawn()
	{
		playEvent("Enemy_Instant_Spawn");
	}

	public void pyramidAttack()
	{
		playEvent("Enemy_Pyramid_Attack");
	}

	public void boomballBang()
	{
		playEvent("Enemy_Boomball_Bang");
	}

	public void poisonballBang()
	{
		playEvent("Enemy_Poisonball_Bang");
	}

	public void spikyAttack()
	{
		playEvent("Enemy_Spiky_Attack");
	}

	public void spikyRetaliate()
	{
		playEvent("Enemy_Spiky_Retaliate");
	}

	public void spikyTick()
	{
		playEvent("Enemy_Spiky_Tick");
	}

	public void starfishCleave()
	{
		playEvent("Enemy_Boss_Starfish_Cleave");
	}

	public void starfishImpact()
	{
		playEvent("Enemy_Boss_Starfish_Impact");
	}

	public void eelAttack()
	{
		playEvent("Enemy_Boss_Eel_Attack");
	}

	public void eelChargingUp()
	{
		playEvent("Enemy_Boss_Eel_Charging_Up");
	}

	public void eelSpawnSummons()
	{
		playEvent("Enemy_Boss_Eel_Ball_Lightning_Spawn");
	}

	public void slimeAttack()
	{
		playEvent("Enemy_Slime_Attack");
	}

	public void chargeMonsterCharge()
	{
		playEvent("Enemy_Charge_Monster_Charge");
	}

	public void genericDamage()
	{
		playEvent("Misc_Generic_Damage");
	}

	public void sparkyChargeUp()
	{
		playEvent("Enemy_Sparky_Charge_Up");
	}

	public void sirenCall()
	{
		playEvent("Enemy_Siren_Eldritch_Call");
	}

	public void toadyCharge()
	{
		playEvent("Enemy_Boss_Toad_Charge");
	}

	public void toadySpit()
	{
		playEvent("Enemy_Boss_Toad_Spit");
	}

	public void toadyTongueLash()
	{
		playEvent("Enemy_Boss_Toad_Tongue_Attack");
	}

	public void toadyMinionSpawn()
	{
		playEvent("Enemy_Boss_Toad_Minion_Spawn");
	}

	public void snekGrow()
	{
		playEvent("Enemy_Boss_Snake_Grow");
	}

	public void snekSplit()
	{
		playEvent("Enemy_Boss_Snake_Split");
	}

	public void snekEat()
	{
		playEvent("Enemy_Boss_Snake_Eat");
	}

	public void snekShoot()
	{
		playEvent("Enemy_Boss_Snake_Fire");
	}

	public void spaceRuptureCast()
	{
		playEvent("Enemy_Boss_Geometry_Space_Rupture_Cast");
	}

	public void spaceRuptureCrush()
	{
		playEvent("Enemy_Boss_Geometry_Space_Rupture_Crush");
	}

	public void battlefieldOnline()
	{
		playEvent("Battlefield_Online");
	}

	public void battlefieldOffline()
	{
		playEvent("Battlefield_Offline");
	}

	public void battlefieldOnlineUISlideIn()
	{
		playEvent("Battlefield_Online_Panels_Slide");
	}

	public void battlefieldOfflineUISlideOut()
	{
		playEvent("Battlefield_Offline_Panels_Slide");
	}

	public void victory()
	{
		playEvent("Combat_Victory");
	}

	public void victoryJingle()
	{
		playEvent("Combat_Victory_Jingle");
	}

	public void defeat()
	{
		playEvent("Combat_Defeat");
	}

	public void stopDefeatLoop()
	{
		playEvent("Combat_Defeat_Stop");
	}

	public void shieldUp()
	{
		playEvent("Shield_Up");
	}

	public void shieldBroken()
	{
		playEvent("Misc_Shield_Break");
	}

	public void shipMoveOneCell()
	{
		// Each movement distance has its own event; the caller picks which to post.
		playEvent("Ship_Move_1_Cell");
	}

	public void shipMoveTwoCells()
	{
		playEvent("Ship_Move_2_Cells");
	}

	public void shipMoveThreeCells()
	{
		playEvent("Ship_Move_3_Cells");
	}

	public void shipMoveFar()
	{
		playEvent("Ship_Move_Far");
	}

	public void cardDrawn()
	{
		playEvent("Card_Drawn");
	}

	public void exhaustCard()
	{
		playEvent("Card_Exhausted");
	}

	public void cardPlayed()
	{
		playEvent("Card_Played");
	}

	public void cardHover()
	{
		playEvent("Card_Hover");
	}

	public void cardPrepare()
	{
		playEvent("Card_Prepare");
	}

	public void cardSelectBlink()
	{
		playEvent("Card_Select_Blink");
	}

	public void cardRewardClick()
	{
		playEvent("Card_Reward_Clicked");
	}

	public void cardRewardBurn()
	{
		playEvent("Card_Reward_Burn");
	}

	public void generateCard()
	{
		playEvent("Card_Generated");
	}

	public void enemyEnrage()
	{
		playEvent("Enemy_Enrage");
	}

	public void nonOrganicDeath()
	{
		playEvent("Enemy_Death_Non_Organic");
	}

	public void genericBuff()
	{
		playEvent("Generic_Buff");
	}

	public void genericDebuff()
	{
		playEvent("Generic_Debuff");
	}

	public void shipCooled()
	{
		playEvent("Ship_Cooled");
	}

	public void dronesAdded()
	{
		playEvent("Drones_Added");
	}

	public void dronesActivated()
	{
		playEvent("Drones_Activate");
	}

	public void shipOverheated()
	{
		playEvent("Ship_Overheated");
	}

	public void backgroundHorror()
	{
		playEvent("Background_Horror");
	}

	public void rewardButtonBlinkIn()
	{
		playEvent("Reward_Container_Blink_In");
	}

	public void rewardButtonBlinkOut()
	{
		playEvent("Reward_Container_Blink_Out");
	}

	/// <summary>
	/// Picks one of five events in steps of 20: 0 to 19 gives 00, 20 to 39 gives 20, and so on,
	/// with 80 and above, including values past 100, giving 80. For example 45 fails &lt; 20 and
	/// &lt; 40 and passes &lt; 60, so Button_Progress_40 plays; negative values give 00.
	/// </summary>
	public void buttonHold(int progress)
	{
		if (progress < 20)
		{
			playEvent("Button_Progress_00");
		}
		else if (progress < 40)
		{
			playEvent("Button_Progress_20");
		}
		else if (progress < 60)
		{
			playEvent("Button_Progress_40");
		}
		else if (progress < 80)
		{
			playEvent("Button_Progress_60");
		}
		else
		{
			playEvent("Button_Progress_80");
		}
	}

	public void buttonHoldStop()
	{
		// A separate event, posted the same way no matter which progress event played last.
		playEvent("Button_Progress_Stop");
	}

	public void moneyTickUp()
	{
		playEvent("Money_Incrementing");
	}

	public void moneyTickDown()
	{
		playEvent("Money_Decrementing");
	}

	public void collision()
	{
		playEvent("Collision");
	}

	public void stasisUp()
	{
		playEvent("Stasis_Up");
	}

	public void radioactiveTick()
	{
		playEvent("Status_Radiation_Tick");
	}

	public void corruptionCloud()
	{
		playEvent("Corruption_Cloud");
	}

	public void madnessTick()
	{
		playEvent("Status_Madness_Tick");
	}

	public void chargeFire()
	{
		playEvent("Status_Charge_Fire");
	}

	public void chargeImpact()
	{
		playEvent("Status_Charge_Impact");
	}

	public void disableShield()
	{
		playEvent("Status_Shield_Disabled");
	}

	public void ricochetProjectile()
	{
		playEvent("Status_Ricochet_Projectile");
	}

	public void ionicStorm()
	{
		playEvent("Env_Ionic_Storm");
	}

	public void curseCardTrigger()
	{
		playEvent("Curse_Card_Trigger");
	}

	public void stealth()
	{
		playEvent("Status_Stealth");
	}

	public void turretLaunch()
	{
		playEvent("Weapon_Turret_Launch");
	}

	public void shipReplaceFlyIn()
	{
		playEvent("Ship_Replace_Fly_In");
	}

	public void shipReplaceFlyOut()
	{
		playEvent("Ship_Replace_Fly_Out");
	}

	public void monsterChanneling()
	{
		playEvent("Monster_Channeling");
	}

	public void shipBoughtBlink()
	{
		playEvent("Ship_Upgrade_Flash");
	}

	public void unstableDischarge()
	{
		playEvent("Unstable_Discharge");
	}

	public void transitionShipsFlyOut()
	{
		// Posts the same event name as actScreenFlyOut further down, so both calls give the same
		// sound.
		playEvent("Transition_Act_Screen_Fly_Out");
	}

	public void turretDeploy()
	{
		playEvent("Weapon_Turret_Deploy");
	}

	public void turretCast()
	{
		playEvent("Weapon_Turret_Cast");
	}

	public void cardDevourerSteal()
	{
		playEvent("Card_Devourer_Steal");
	}

	public void cardDevourerWhoosh()
	{
		playEvent("Card_Devourer_Whoosh");
	}

	public void eldritchMagic()
	{
		playEvent("Eldritch_Magic");
	}

	public void eldritchDamage()
	{
		playEvent("Eldritch_Damage");
	}

	public void enemyTurnIntent()
	{
		playEvent("Enemy_Evol_Intent");
	}

	public void cardDevourerNom()
	{
		playEvent("Card_Devourer_Nom");
	}

	public void cardDevourerTMinusTwo()
	{
		playEvent("Card_Devourer_Tick_T2");
	}

	public void cardDevourerTMinusOne()
	{
		playEvent("Card_Devourer_Tick_T1");
	}

	public void cardDevourerTimeIsNow()
	{
		playEvent("Card_Devourer_Tick_T0");
	}

	public void ritualCardButtonClick()
	{
		playEvent("Ritual_Card_Button_Click");
	}

	public void ritualCardButtonOpen()
	{
		playEvent("Ritual_Card_Button_Open");
	}

	public void ritualCardButtonClose()
	{
		playEvent("Ritual_Card_Button_Close");
	}

	public void ritualCardTransformation()
	{
		playEvent("Ritual_Card_Transformation");
	}

	public void ritualCardButtonHover()
	{
		playEvent("Ritual_Card_Button_Hover");
	}

	public void ritualCardButtonHoverStop()
	{
		playEvent("Ritual_Card_Button_Hover_Stop");
	}

	public void ritualCardEldritchBlast()
	{
		playEvent("Ritual_Card_Eldritch_Blast");
	}

	public void ritualCardReward()
	{
		playEvent("Ritual_Card_Reward");
	}

	public void cardReveal()
	{
		playEvent("Card_Reveal");
	}

	public void shipSelected()
	{
		playEvent("Ship_Selected");
	}

	public void сardReveal()
	{
	}

	public void ritualCardReveal()
	{
		playEvent("Ritual_Card_Reveal");
	}

	public void ritualCardExhaust()
	{
	}

	//UI sounds

	public void uiButtonBack()
	{
		playEvent("UI_Button_Back");
	}

	public void uiButtonCancel()
	{
		playEvent("UI_Button_Cancel");
	}

	public void uiButtonSelect()
	{
		playEvent("UI_Button_Select");
	}

	public void uiButtonHeavyClicked()
	{
		playEvent("UI_Button_Confirm_Heavy");
	}

	public void uiButtonLightClicked()
	{
		playEvent("UI_Button_Confirm_Light");
	}

	public void uiButtonHover()
	{
		playEvent("UI_Button_Hover");
	}

	public void uiPanelExtend()
	{
		playEvent("UI_Panel_Extend");
	}

	public void uiPanelRetract()
	{
		playEvent("UI_Panel_Retract");
	}

	public void uiPanelGlitch()
	{
		playEvent("UI_Panel_Glitch");
	}

	public void addBattleModMissile()
	{
		playEvent("Status_Applied_Missile");
	}

	public void addBattleModIcon()
	{
		playEvent("Status_Applied_Icons");
	}

	public void unlockBarInfiniteProgress()
	{
		// The unlock bar progress loop has separate play, pause, resume and stop events, all
		// posted on this object.
		playEvent("Unlock_Bar_Progress");
	}

	public void unlockBarInfiniteProgressPause()
	{
		playEvent("Unlock_Bar_Progress_Pause");
	}

	public void unlockBarInfiniteProgressResume()
	{
		playEvent("Unlock_Bar_Progress_Resume");
	}

	public void unlockBarInfiniteProgressStop()
	{
		playEvent("Unlock_Bar_Progress_Stop");
	}

	public void unlockBarMonsterSpawn()
	{
		playEvent("Unlock_Bar_Monster_Spawn");
	}

	public void unlockBarMonsterImpact()
	{
		playEvent("Unlock_Bar_Monster_Impact");
	}

	public void unlockBarIncrease()
	{
		playEvent("Unlock_Bar_Increase");
	}

	public void unlockBarLastTilt()
	{
		playEvent("Unlock_Bar_Last_Tilt");
	}

	public void unlockFactionLevelUp()
	{
		playEvent("Unlock_Faction_Level_Up");
	}

	public void transitionWormholeSpaceAmbience()
	{
		playEvent("Transition_Wormhole_Space_Ambient");
	}

	public void transitionWormholeSpaceAmbienceStop()
	{
		playEvent("Transition_Wormhole_Space_Ambient_Stop");
	}

	public void transitionWormholeWarpIn()
	{
		playEvent("Transition_Wormhole_Warp_In");
	}

	public void transitionWormholeWarpOut()
	{
		playEvent("Transition_Wormhole_Warp_Out");
	}

	public void transitionWormholePortalOpen()
	{
		playEvent("Transition_Wormhole_Portal_Open");
	}

	public void transitionWormholePortalClose()
	{
		playEvent("Transition_Wormhole_Portal_Close");
	}

	public void wormholeUiPanelOpen()
	{
		playEvent("Wormhole_UI_Panel_Open");
	}

	public void wormholeUiPanelClose()
	{
		playEvent("Wormhole_UI_Panel_Close");
	}

	public void endTurnButton()
	{
		playEvent("End_Turn_Button");
	}

	public void creditsPaid()
	{
		playEvent("Credits_Paid");
	}

	public void creditsEarned()
	{
		playEvent("Credits_Earned");
	}

	public void sanityShardAdded()
	{
		playEvent("Sanity_Shard_Added");
	}

	public void sanityShardRemoved()
	{
		playEvent("Sanity_Shard_Removed");
	}

	public void transactionComplete()
	{
		playEvent("Transaction_Complete");
	}

	public void actScreenFlyIn()
	{
		playEvent("Transition_Act_Screen_Fly_In");
	}

	public void actScreenFlyOut()
	{
		playEvent("Transition_Act_Screen_Fly_Out");
	}

	public void battleModHover()
	{
		playEvent("Combat_Modifier_Hover");
	}

	public void battleModActivate()
	{
		playEvent("Combat_Modifier_Activation");
	}

	public void magnetizeMines()
	{
		playEvent("Magnetize_Mines");
	}

	public void cardUpgraded()
	{
		playEvent("Card_Upgrade_Merge");
	}

	public void shipRepaired()
	{
		playEvent("Ship_Repaired");
	}

	public void shipUpgraded()
	{
		playEvent("Ship_Upgraded");
	}

	public void diceRoll()
	{
		playEvent("Dice_Roll");
	}
	public void diceGained()
	{
		playEvent("Dice_Gained");
	}

	public void diceHover()
	{
		playEvent("Dice_Hover");
	}

	public void diceUsed()
	{
		playEvent("Dice_Used");
	}

	public void diceRollSuccess()
	{
		playEvent("Dice_Roll_Success");
	}

	public void diceRollFailure()
	{
		playEvent("Dice_Roll_Failure");
	}

	public void runInfoPanelOpen()
	{
		playEvent("Run_Info_Panel_Open");
	}

	public void runInfoPanelClose()
	{
		playEvent("Run_Info_Panel_Close");
	}

	public void bossReveal()
	{
		playEvent("Boss_Reveal");
	}

	public void spsSyllableNormal()
	{
		// Talk sounds come per speaker, with normal and mad variants for some speakers.
		playEvent("SPS_Talk_Normal");
	}

	public void boundSyllableNormal()
	{
		playEvent("Bound_Proxima_Talk_Normal");
	}

	public void boundSyllableMad()
	{
		playEvent("Bound_Proxima_Talk_Mad");
	}

	public void severedSyllableNormal()
	{
		playEvent("Severed_Proxima_Talk_Normal");
	}

	public void severedSyllableMad()
	{
		playEvent("Severed_Proxima_Talk_Mad");
	}

	public void echoSyllableMad()
	{
		playEvent("Echo_Proxima_Talk_Mad");
	}

	public void echoSyllableNormal()
	{
		playEvent("Echo_Proxima_Talk_Normal");
	}

	public void boundCurseNormal()
	{
		playEvent("Bound_Curse_Talk_Normal");
	}

	public void genericSyllableNormal()
	{
		playEvent("Generic_Talk_Normal");
	}

	public void hqSyllableNormal()
	{
		playEvent("HQ_Talk_Normal");
	}

	public void hqSyllableMad()
	{
		playEvent("HQ_Talk_Mad");
	}

	public void siloSyllableNormal()
	{
		playEvent("Silo_Proxima_Talk_Normal");
	}

	public void siloSyllableMad()
	{
		playEvent("Silo_Proxima_Talk_Mad");
	}

	public void siloAmbiencePlay()
	{
		// The silo ambience has normal and mad sets, each with play, resume and pause events but
		// no stop event in this class.
		playEvent("Silo_Proxima_Talk_Normal_Ambience_Play");
	}

	public void siloAmbienceResume()
	{
		playEvent("Silo_Proxima_Talk_Normal_Ambience_Resume");
	}

	public void siloAmbiencePause()
	{
		playEvent("Silo_Proxima_Talk_Normal_Ambience_Pause");
	}

	public void siloAmbienceMadPlay()
	{
		playEvent("Silo_Proxima_Talk_Mad_Ambience_Play");
	}

	public void siloAmbienceMadResume()
	{
		playEvent("Silo_Proxima_Talk_Mad_Ambience_Resume");
	}

	public void siloAmbienceMadPause()
	{
		playEvent("Silo_Proxima_Talk_Mad_Ambience_Pause");
	}

	public void lucidProximaSyllableNormal()
	{
		playEvent("Lucid_Proxima_Talk_Normal");
	}

	public void lucidProximaSyllableMad()
	{
		playEvent("Lucid_Proxima_Talk_Mad");
	}

	public void playerTurnStarted()
	{
		playEvent("Player_Turn");
	}

	public void PlayerShipDeath()
	{
		playEvent("Player_Ship_Death");
	}

	public void enemyTurnStarted()
	{
		playEvent("Enemy_Turn");
	}

	public void abyssDeath()
	{
		playEvent("Enemy_Abyss_Death");
	}

	public void severedPayloadChargeLoop()
	{
		playEvent("Severed_Payload_Loop");
	}

	public void severedPayloadChargeLoopStop()
	{
		playEvent("Severed_Payload_Loop_Stop");
	}

	public void stopAll()
	{
		// Stop_All and Stop_All_Music are posted like any other named event; what they stop is
		// defined by the events themselves, not by code here.
		playEvent("Stop_All");
	}

	public void stopAllMusic()
	{
		playEvent("Stop_All_Music");
	}

	public void enableMusicLowPass()
	{
		// Writes 100 to MUSIC_DAMPEN; resetMusicLowPass writes 0, and these two are the only
		// writers of that parameter in this class.
		setRTPC("MUSIC_DAMPEN", 100);
	}

	public void resetMusicLowPass()
	{
		setRTPC("MUSIC_DAMPEN", 0);
	}

	public void playRawEvent(string eventName)
	{
		// Passes a caller-supplied name straight to playEvent with no check, so any name reaches
		// PostEvent unchanged.
		playEvent(eventName);
	}

	private void setRTPC(string name, int value)
	{
		// Logged before the call; the overload used takes no game object, so the value is not tied
		// to this manager's object.
		logger.Debug($"Setting RTPC {name} to {value}");
		AkSoundEngine.SetRTPCValue(name, value);
	}

	public float getRTPC(string name)
	{
		float result;
		int valueType = 1;
		// Reads the value for this manager's object with playing ID 0; valueType is passed by
		// reference and the call may change it, but only result is returned.
		AkSoundEngine.GetRTPCValue(name, gameObject, 0, out result, ref valueType);
		return result;
	}

	/// <summary>
	/// With a live target the event goes to that object, otherwise to this manager's own object.
	/// The check uses Unity's object truth test, so a destroyed target also falls back to self.
	/// Every wrapper in this class omits target, so all of them post on self.
	/// </summary>
	private uint playEvent(string eventName, GameObject target = null)
	{
		if (target)
		{
			logger.Debug($"Playing event {eventName} on target {target}");
			return AkSoundEngine.PostEvent(eventName, target);
		}

		logger.Debug("Playing event " + eventName + " on self");
		return AkSoundEngine.PostEvent(eventName, gameObject);
	}
}
