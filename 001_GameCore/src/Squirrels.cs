/*
 * Plays squirrel character animations in response to game notifications. When a booster is used, a
 * fixed table picks which squirrel plays which trigger. When an engine run finishes, spawned
 * special tiles or special destructions choose a reaction trigger for one or all squirrels.
 * Follow-up notifications from the wrecking ball and the sword trigger further animations.
 * Squirrel children call back in to dispatch "Booster Ready For Board Animation".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MidaVel.Plugin.Backend;
using static GameCore.BlastEngine;
using GameCore;

public class Squirrels : MonoBehaviour
{
	[Serializable]
	struct BoosterAnimationInfo
	{
		/// <summary>
		/// Index into the squirrels list.
		/// </summary>
		public int squirrelID;
		public string squirrelAnimation;
		public string otherAnimation;
		public BoosterAnimationInfo(int id, string squirrel, string other)
		{
			squirrelID = id;
			squirrelAnimation = squirrel;
			otherAnimation = other;
		}
	}

	/// <summary>
	/// Indexed directly as 0, 1 and 2 below, so it needs at least three animators.
	/// </summary>
	public List<Animator> squirrels = new List<Animator>();
	public List<Transform> squirrelPositions = new List<Transform>();
	public List<GameObject> powerupPrefabs = new List<GameObject>();

	/// <summary>
	/// Kept between engine runs. It is only overwritten when an EventData payload arrives.
	/// </summary>
	string animationName = string.Empty;
	
	/// <summary>
	/// Every entry has a null otherAnimation. The wrecking ball sends "Exit" to squirrel 2, and
	/// "Wrecking Ball Done" later sends "Enter" to the same squirrel.
	/// </summary>
	Dictionary<EventInType, BoosterAnimationInfo> boosterAnimations = new Dictionary<EventInType, BoosterAnimationInfo>()
	{
		{EventInType.drill, new BoosterAnimationInfo(2, "Powerup_Drill", null)}, 
		{EventInType.katana, new BoosterAnimationInfo(0, "Powerup_Sword", null)}, 
		{EventInType.shuffle, new BoosterAnimationInfo(1, "Powerup_Shuffle", null)}, 
		{EventInType.shuriken, new BoosterAnimationInfo(0, "Powerup_Stars", null)}, 
		{EventInType.undo, new BoosterAnimationInfo(1, "Powerup_Undo", null)}, 
		{EventInType.wrecking_ball, new BoosterAnimationInfo(2, "Exit", null)}, 
	};

	void OnEnable()
	{
		Notifications.Instance.Register("EngineEventsDone", ParseEventsForAnimations);
		Notifications.Instance.Register("BoosterUsed", DoBoosterAnimation);
		Notifications.Instance.Register("Wrecking Ball Done", EnterConstructionWorker);
		Notifications.Instance.Register("Sword Fly Done", NinjaGrabSword);
	}

	void OnDisable()
	{
		Notifications.Instance.Unregister("EngineEventsDone", ParseEventsForAnimations);
		Notifications.Instance.Unregister("BoosterUsed", DoBoosterAnimation);
		Notifications.Instance.Unregister("Wrecking Ball Done", EnterConstructionWorker);
		Notifications.Instance.Unregister("Sword Fly Done", NinjaGrabSword);
	}

    private void Start()
    {
		StartCoroutine(updateSquirrelsPosition());
    }

    [ContextMenu("Make Nice Dictionary!")]
    public void MakeNiceDictionary()
    {
        string outputstring = "";
        foreach (string name in Enum.GetNames(typeof(TileType)))
        {
			outputstring += "{ TileType." + name + ", new TileMorphInfo() { waitTime = 0.5f, particles = boardView.AnimationData.matchParticles }  }, \n";
        }
		Debug.Log(outputstring);
    }

	IEnumerator updateSquirrelsPosition()
	{
		// Waits until the end of the first frame before reading the markers. Each squirrel is then
		// moved onto the position at its index and the marker is hidden, so squirrelPositions must
		// be at least as long as squirrels.
		yield return new WaitForEndOfFrame();

		for (int i = 0; i < squirrels.Count; i++)
		{
			squirrels[i].transform.position = squirrelPositions[i].position;
			squirrelPositions[i].gameObject.SetActive(false);
		}
	}

	void DoBoosterAnimation(object payload)
	{
		if(payload is EventInType)
		{
			EventInType boosterType = (EventInType) payload;
			if(boosterAnimations.ContainsKey(boosterType))
			{
				BoosterAnimationInfo info = boosterAnimations[boosterType];
				// Booster types without a table entry, or without a squirrel animation, play
				// nothing.
				if(info.squirrelAnimation != null)
				{	
					Debug.Log("Doing Booster Animation!");
					squirrels[info.squirrelID].SetTrigger(info.squirrelAnimation);
					PlaySound(info);
				}
			}
		}
	}

	public void RunBoardAnimation()
	{
		Notifications.Instance.Dispatch("Booster Ready For Board Animation");
	}

	void ParseEventsForAnimations(object payload)
	{
		if(payload is EventData)
		{
			EventData eventData = (EventData) payload;
			if(eventData.events == null)
				return;

			// Spawned special tiles are checked first. Destroy collections only decide the
			// reaction when no spawn qualifies.
			List<BlastEventCollection> spawns = eventData.events.FindAll(x => x.typeOf == TranslatedEventType.Spawn);
			List<BlastEventCollection> destroys = eventData.events.FindAll(x => x.typeOf == TranslatedEventType.Destroy);



			animationName = GoodReaction(spawns);
			if(string.IsNullOrEmpty(animationName))
			{
				animationName = BetterReaction(destroys);
			}
		}
		// This runs even for a payload that is not EventData, in which case the last animationName
		// is triggered again.
		DoAnimations();
	}

	void DoAnimations()
	{
		if (!string.IsNullOrEmpty(animationName))
		{
			if(animationName == "Reaction_Good")
			{
				// Random.Range with ints excludes its upper bound, so one of squirrels 0, 1 or 2
				// reacts. Better and best reactions go to all three.
				int rand = UnityEngine.Random.Range(0, 3);
				squirrels[rand].SetTrigger(animationName);
			}
			else
			{
				squirrels[0].SetTrigger(animationName);
				squirrels[1].SetTrigger(animationName);
				squirrels[2].SetTrigger(animationName);
			}
		}
	}

	string GoodReaction(List<BlastEventCollection> spawns)
	{
		for (int i = 0; i < spawns.Count; i++)
		{
			for (int j = 0; j < spawns[i].eventsOut.Count; j++)
			{
				// Compares the numeric tile type with the TileType range from rocket_horizontal to
				// acorn_color_5, inclusive.
				if(spawns[i].eventsOut[j].tile_type >= (int)TileType.rocket_horizontal && spawns[i].eventsOut[j].tile_type <= (int)TileType.acorn_color_5)
				{
					return "Reaction_Good";
				}
			}
		}
		return string.Empty;
	}

	void EnterConstructionWorker(object payload)
	{
		if(squirrels[2] != null)
		{
			squirrels[2].SetTrigger("Enter");
		}
	}

	void NinjaGrabSword(object payload)
	{
		squirrels[0].SetTrigger("Sword_back");
	}

	/// <summary>
	/// The first destroy collection with a listed trigger type decides the result. Example: a bomb
	/// before an acorn_acorn gives "Reaction_Good", not "Reaction_Best".
	/// </summary>
	string BetterReaction(List<BlastEventCollection> destroys)
	{
		for (int i = 0; i < destroys.Count; i++)
		{
			switch (destroys[i].triggerType)
			{
				case TriggerType.rocket_horizontal:
				case TriggerType.rocket_vertical:
				case TriggerType.bomb:
				case TriggerType.acorn_color_0:
				case TriggerType.acorn_color_1:
				case TriggerType.acorn_color_2:
				case TriggerType.acorn_color_3:
				case TriggerType.acorn_color_4:
				case TriggerType.acorn_color_5:
				{
					return "Reaction_Good";
				}
				case TriggerType.megabomb:
				case TriggerType.rocket_bomb:
				case TriggerType.rocket_acorn:
				case TriggerType.bomb_acorn:
				{
					return "Reaction_Better";
				}
				case TriggerType.acorn_combo:
				case TriggerType.acorn_acorn:
				{
					return "Reaction_Best";
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Maps an event count to a reaction: 5–9 gives Good, 10–19 gives Better, 20 or more gives
	/// Best, and under 5 gives none. Example: 12 returns "Reaction_Better".
	/// </summary>
	string AnimationString(int eventCount)
	{
		if(eventCount >= 5 && eventCount < 10)
		{
			return "Reaction_Good";
		}
		if(eventCount >= 10 && eventCount < 20)
		{
			return "Reaction_Better";
		}
		if(eventCount >= 20)
			return "Reaction_Best";
		return string.Empty;
	}

	/// <summary>
	/// Only the shuriken and sword entries, both on squirrel 0, play a sound here.
	/// </summary>
	void PlaySound(BoosterAnimationInfo info)
	{
		if(info.squirrelID == 0 && info.squirrelAnimation == "Powerup_Stars")
		{
			SoundManager.Instance.PlaySound("shuriken");
		}
		if(info.squirrelID == 0 && info.squirrelAnimation == "Powerup_Sword")
		{
			SoundManager.Instance.PlaySound("sword");
		}
	}
}
