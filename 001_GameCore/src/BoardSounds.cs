/*
 * Turns tile types into sound names and plays them through SoundManager.Instance. Every play
 * passes through DoPlay, which drops a sound name if that name was last played less than
 * blockoutDuration seconds ago. Board events (keyed on prev_tile_type) and collected tiles are
 * mapped by the SoundToPlay overloads, which all funnel into the int-based switch. SoundsToPlay
 * runs a copy of that switch over a whole event list and keeps each sound name once. Basic tile
 * sounds share boardView.AnimationData.basicSoundPitch, which each basic play raises by 0.01, so a
 * run of basic clears climbs in pitch.
 */
using System.Collections.Generic;
using GameCore;
using static GameCore.BlastEngine;
using UnityEngine;

public static class BoardSounds
{
	/// <summary>
	/// Holds the last Time.time at which DoPlay accepted each sound name. Entries are added on
	/// first play and then only overwritten. The dictionary is static, so the throttle spans every
	/// caller.
	/// </summary>
	public static Dictionary<string, float> soundRegistrations = new Dictionary<string, float>();

	/// <summary>
	/// Window in seconds, compared against Time.time, during which a repeat of the same sound name
	/// is dropped.
	/// </summary>
	public const float blockoutDuration = 0.2f;

	/// <summary>
	/// Null or empty names do nothing, which is how unmapped tile types stay silent. A null pitch
	/// calls the one-argument PlaySound, so the manager's own default applies.
	/// </summary>
	private static void DoPlay(string soundName, float? pitch = null)
	{
		if (!string.IsNullOrEmpty(soundName))
		{
			// Example: a sound accepted at Time.time 3.00 is dropped at 3.15 (3.15 < 3.20) and
			// plays again at 3.20. Dropped attempts do not refresh the stamp, so steady calls
			// every 0.1 s get through on every second call.
			if (soundRegistrations.ContainsKey(soundName) && Time.time < soundRegistrations[soundName] + blockoutDuration)
			{
				return;
			}
			// The stamp is written before playing, so the window starts from this accepted call.
			soundRegistrations[soundName] = Time.time;
			if (pitch.HasValue)
			{
				SoundManager.Instance.PlaySound(soundName, pitch);
			}
			else
			{
				SoundManager.Instance.PlaySound(soundName);
			}
		}
	}

	public static void Play(string soundname)
	{
		DoPlay(soundname);
	}

	/// <summary>
	/// Passes the shared pitch for every tile type but raises it only when PieceHelper.IsBasic
	/// accepts the type. The increase happens even when DoPlay drops the sound inside its window.
	/// </summary>
	public static void Play(CollectedTile tile, IBoardView boardView)
	{
		string sound = SoundToPlay(tile.tile.Type);
		if (PieceHelper.IsBasic(tile.tile.Type))
		{
			DoPlay(sound, boardView.AnimationData.basicSoundPitch);
			boardView.AnimationData.basicSoundPitch += 0.01f;
		}
		else
		{
			DoPlay(sound, boardView.AnimationData.basicSoundPitch);
		}
	}

	/// <summary>
	/// Works like the collected-tile overload, but keyed on the event's prev_tile_type.
	/// </summary>
	public static void Play(EventOut ev, IBoardView boardView)
	{
		string sound = SoundToPlay(ev);
		if (PieceHelper.IsBasic((int)ev.prev_tile_type))
		{
			DoPlay(sound, boardView.AnimationData.basicSoundPitch);
			boardView.AnimationData.basicSoundPitch += 0.01f;
		}
		else
		{
			DoPlay(sound, boardView.AnimationData.basicSoundPitch);
		}
	}

	public static void PlaySeveral(BlastEventCollection collection, IBoardView boardView)
	{
		PlaySeveral(collection.eventsOut, boardView);
	}

	/// <summary>
	/// Plays each distinct sound from SoundsToPlay once. Here basic status is decided by the sound
	/// name rather than by PieceHelper.IsBasic. Only "basicTile_01" gets the shared pitch and
	/// raises it, so the pitch goes up by at most one 0.01 step per call. Every other sound plays
	/// at default pitch.
	/// </summary>
	public static void PlaySeveral(List<EventOut> evs, IBoardView boardView)
	{
		string[] sounds = SoundsToPlay(evs);
		for (int i = 0; i < sounds.Length; i++)
		{
			if (sounds[i] == "basicTile_01")
			{
				DoPlay(sounds[i], boardView.AnimationData.basicSoundPitch);
				boardView.AnimationData.basicSoundPitch += 0.01f;
			}
			else
			{
				DoPlay(sounds[i]);
			}
		}
	}

	private static string SoundToPlay(CollectedTile tile)
	{
		return SoundToPlay(tile.tile.Type);
	}

	private static string SoundToPlay(EventOut ev)
	{
		return SoundToPlay((int)ev.prev_tile_type);
	}

	/// <summary>
	/// Returns null for any type not listed in the switch. Callers pass that null to DoPlay, which
	/// ignores it.
	/// </summary>
	private static string SoundToPlay(int tiletype)
	{
		string sound = null;
		switch ((TileType)tiletype)
		{
		case TileType.color_0:
		case TileType.color_1:
		case TileType.color_2:
		case TileType.color_3:
		case TileType.color_4:
		case TileType.color_5:
			sound = "basicTile_01";
			break;
		case TileType.box_color_0_density_0:
		case TileType.box_color_0_density_1:
		case TileType.box_color_0_density_2:
		case TileType.box_color_1_density_0:
		case TileType.box_color_1_density_1:
		case TileType.box_color_1_density_2:
		case TileType.box_color_2_density_0:
		case TileType.box_color_2_density_1:
		case TileType.box_color_2_density_2:
		case TileType.box_color_3_density_0:
		case TileType.box_color_3_density_1:
		case TileType.box_color_3_density_2:
		case TileType.box_color_4_density_0:
		case TileType.box_color_4_density_1:
		case TileType.box_color_4_density_2:
		case TileType.box_color_5_density_0:
		case TileType.box_color_5_density_1:
		case TileType.box_color_5_density_2:
		case TileType.box_color_X_density_0:
		case TileType.box_color_X_density_1:
		case TileType.box_color_X_density_2:
			sound = "Box_01";
			break;
		case TileType.mushroom:
			sound = "mushroom_01";
			break;
		case TileType.mushroom_color_0:
		case TileType.mushroom_color_1:
		case TileType.mushroom_color_2:
		case TileType.mushroom_color_3:
		case TileType.mushroom_color_4:
		case TileType.mushroom_color_5:
			sound = "mushroom_02";
			break;
		case TileType.ghost_color_0:
		case TileType.ghost_color_1:
		case TileType.ghost_color_2:
		case TileType.ghost_color_3:
		case TileType.ghost_color_4:
		case TileType.ghost_color_5:
		case TileType.ghost_color_X:
			sound = "ghost_01";
			break;
		case TileType.popcorn:
			sound = "popcorn";
			break;
		case TileType.giant_donut_UL_density_0:
		case TileType.giant_donut_UR_density_0:
		case TileType.giant_donut_DL_density_0:
		case TileType.giant_donut_DR_density_0:
			sound = "giantDonut_01";
			break;
		case TileType.donut:
			sound = "donut";
			break;
		case TileType.giant_donut_UL_density_1:
		case TileType.giant_donut_UR_density_1:
		case TileType.giant_donut_DL_density_1:
		case TileType.giant_donut_DR_density_1:
		case TileType.giant_donut_UL_density_2:
		case TileType.giant_donut_UR_density_2:
		case TileType.giant_donut_DL_density_2:
		case TileType.giant_donut_DR_density_2:
			sound = "giantDonut_02";
			break;
		case TileType.sleepy_0:
			sound = "sleepy_01";
			break;
		case TileType.sleepy_1:
			sound = "sleepy_02";
			break;
		case TileType.slime:
			sound = "sline_02";
			break;
		}
		return sound;
	}

	public static string[] SoundsToPlay(BlastEventCollection collection)
	{
		return SoundsToPlay(collection.eventsOut);
	}

	/// <summary>
	/// Collapses events into distinct sound names in order of first appearance. For example, events
	/// for color_2, box_color_1_density_0 and color_4 give ["basicTile_01", "Box_01"]. Null input
	/// gives an empty array, and unlisted types add nothing. The case table repeats SoundToPlay's,
	/// so an edit to one is not picked up by the other.
	/// </summary>
	public static string[] SoundsToPlay(List<EventOut> evs)
	{
		if (evs == null)
		{
			return new string[0];
		}
		List<string> sounds = new List<string>();
		for (int i = 0; i < evs.Count; i++)
		{
			switch ((TileType)evs[i].prev_tile_type)
			{
			case TileType.color_0:
			case TileType.color_1:
			case TileType.color_2:
			case TileType.color_3:
			case TileType.color_4:
			case TileType.color_5:
				// List.Contains is a linear scan, but the list holds at most one entry per
				// distinct name (twelve in all), so it stays small.
				if (!sounds.Contains("basicTile_01"))
				{
					sounds.Add("basicTile_01");
				}
				break;
			case TileType.box_color_0_density_0:
			case TileType.box_color_0_density_1:
			case TileType.box_color_0_density_2:
			case TileType.box_color_1_density_0:
			case TileType.box_color_1_density_1:
			case TileType.box_color_1_density_2:
			case TileType.box_color_2_density_0:
			case TileType.box_color_2_density_1:
			case TileType.box_color_2_density_2:
			case TileType.box_color_3_density_0:
			case TileType.box_color_3_density_1:
			case TileType.box_color_3_density_2:
			case TileType.box_color_4_density_0:
			case TileType.box_color_4_density_1:
			case TileType.box_color_4_density_2:
			case TileType.box_color_5_density_0:
			case TileType.box_color_5_density_1:
			case TileType.box_color_5_density_2:
			case TileType.box_color_X_density_0:
			case TileType.box_color_X_density_1:
			case TileType.box_color_X_density_2:
				if (!sounds.Contains("Box_01"))
				{
					sounds.Add("Box_01");
				}
				break;
			case TileType.mushroom:
				if (!sounds.Contains("mushroom_01"))
				{
					sounds.Add("mushroom_01");
				}
				break;
			case TileType.mushroom_color_0:
			case TileType.mushroom_color_1:
			case TileType.mushroom_color_2:
			case TileType.mushroom_color_3:
			case TileType.mushroom_color_4:
			case TileType.mushroom_color_5:
				if (!sounds.Contains("mushroom_02"))
				{
					sounds.Add("mushroom_02");
				}
				break;
			case TileType.ghost_color_0:
			case TileType.ghost_color_1:
			case TileType.ghost_color_2:
			case TileType.ghost_color_3:
			case TileType.ghost_color_4:
			case TileType.ghost_color_5:
			case TileType.ghost_color_X:
				if (!sounds.Contains("ghost_01"))
				{
					sounds.Add("ghost_01");
				}
				break;
			case TileType.popcorn:
				if (!sounds.Contains("popcorn"))
				{
					sounds.Add("popcorn");
				}
				break;
			case TileType.giant_donut_UL_density_0:
			case TileType.giant_donut_UR_density_0:
			case TileType.giant_donut_DL_density_0:
			case TileType.giant_donut_DR_density_0:
				if (!sounds.Contains("giantDonut_01"))
				{
					sounds.Add("giantDonut_01");
				}
				break;
			case TileType.donut:
				if (!sounds.Contains("donut"))
				{
					sounds.Add("donut");
				}
				break;
			case TileType.giant_donut_UL_density_1:
			case TileType.giant_donut_UR_density_1:
			case TileType.giant_donut_DL_density_1:
			case TileType.giant_donut_DR_density_1:
			case TileType.giant_donut_UL_density_2:
			case TileType.giant_donut_UR_density_2:
			case TileType.giant_donut_DL_density_2:
			case TileType.giant_donut_DR_density_2:
				if (!sounds.Contains("giantDonut_02"))
				{
					sounds.Add("giantDonut_02");
				}
				break;
			case TileType.sleepy_0:
				if (!sounds.Contains("sleepy_01"))
				{
					sounds.Add("sleepy_01");
				}
				break;
			case TileType.sleepy_1:
				if (!sounds.Contains("sleepy_02"))
				{
					sounds.Add("sleepy_02");
				}
				break;
			case TileType.slime:
				if (!sounds.Contains("sline_02"))
				{
					sounds.Add("sline_02");
				}
				break;
			}
		}
		return sounds.ToArray();
	}
}
