/*
 * Builds a table of morph animation settings for each tile type from a board view's animation
 * data, and turns blast events into sequences of MorphSingle reactions. PopuplateMorphInfo must
 * run before anything reads tileMorphInfo, which is null until then. Each MorphAsSingles overload
 * flattens its events, in order, into one ReactionCollection with the given delay between
 * reactions. It then yields that collection's execution, so the calling coroutine waits until the
 * whole sequence is done.
 */
using GameCore;
using MidaVel.Plugin.Backend;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public static class TileMorphHelper
{
    /// <summary>
    /// These are computed once, when the class initialises. Every table entry reuses EXPLODE_HASH,
    /// MORPH_HASH, MORPH_LAYER_1_HASH or MORPH_LAYER_2_HASH; no entry uses FALL_HASH.
    /// </summary>
    public readonly static int EXPLODE_HASH = Animator.StringToHash("Explode");
    public readonly static int MORPH_HASH = Animator.StringToHash("Morph");
    public readonly static int MORPH_LAYER_1_HASH = Animator.StringToHash("Morph_Layer_1");
    public readonly static int MORPH_LAYER_2_HASH = Animator.StringToHash("Morph_Layer_2");
    public readonly static int FALL_HASH = Animator.StringToHash("Fall");

    /// <summary>
    /// A data structure containing all relevant info to morphing an object into another.
    /// </summary>
    public struct TileMorphInfo
    {
        /// <summary>
        /// Only the empty entry and the color_0 to color_5 entries set this to true. MorphAsSingles
        /// passes its own override separately through MorphSingle.shouldWait.
        /// </summary>
        public bool shouldWait;
        /// <summary>
        /// This is either the board view's removeSpeed, a float copied when the table is populated,
        /// or a fixed constant between 0.2 and 0.7.
        /// </summary>
        public float waitTime;
        /// <summary>
        /// Holds one of the four hashes declared above, so it can be compared directly with
        /// animator hashes.
        /// </summary>
        public int animationHash;
        /// <summary>
        /// Null for most types. Only the empty, color, slime and ghost entries reference objects
        /// from AnimationData.
        /// </summary>
        public GameObject particles;
    }

    /// <summary>
    /// The default dictionary of how each object morphs into another. This can be populated
    /// from outside in a moddable fashion for custom visual effects (which means you need to
    /// add custom animations for your objects in the animation tool)
    /// </summary>
    public static Dictionary<TileType, TileMorphInfo> tileMorphInfo;


    /// <summary>
    /// This function is called from BoardView to populate the dictionary we have. This allows the
    /// objects to reference things in the board view: animations, particle effects, etc.
    /// </summary>
    public static void PopuplateMorphInfo(IBoardView boardView)
    {
        // The table is built in a local dictionary and assigned only at the end. Dictionary.Add
        // throws on a repeated key, and such a failure leaves tileMorphInfo unchanged. A
        // successful call replaces the whole table, so later changes to AnimationData take effect
        // only after calling this again.
        Dictionary<TileType, TileMorphInfo> animationDict = new Dictionary<TileType, TileMorphInfo>();
        // The empty entry shares the color tiles' wait flag and removeSpeed timing. It pairs
        // MORPH_HASH with slime particles instead of EXPLODE_HASH with match particles.
        animationDict.Add(TileType.empty, new TileMorphInfo
        {
            shouldWait = true,
            waitTime = boardView.AnimationData.removeSpeed,
            animationHash = MORPH_HASH,
            particles = boardView.AnimationData.slimeParticles,
        });
        // Colors 0 to 5 all wait, take their timing from removeSpeed and explode with match
        // particles. Keeping them identical means repeating any change in the five entries that
        // follow.
        animationDict.Add(TileType.color_0, new TileMorphInfo
        {
            shouldWait = true,
            waitTime = boardView.AnimationData.removeSpeed,
            animationHash = EXPLODE_HASH,
            particles = boardView.AnimationData.matchParticles,
        });
        // Same settings as color_0. The particles field stores the same matchParticles reference
        // in every color entry.
        animationDict.Add(TileType.color_1, new TileMorphInfo
        {
            shouldWait = true,
            waitTime = boardView.AnimationData.removeSpeed,
            animationHash = EXPLODE_HASH,
            particles = boardView.AnimationData.matchParticles,
        });
        animationDict.Add(TileType.color_2, new TileMorphInfo
        {
            shouldWait = true,
            waitTime = boardView.AnimationData.removeSpeed,
            animationHash = EXPLODE_HASH,
            particles = boardView.AnimationData.matchParticles,
        });
        animationDict.Add(TileType.color_3, new TileMorphInfo
        {
            shouldWait = true,
            waitTime = boardView.AnimationData.removeSpeed,
            animationHash = EXPLODE_HASH,
            particles = boardView.AnimationData.matchParticles,
        });
        animationDict.Add(TileType.color_4, new TileMorphInfo
        {
            shouldWait = true,
            waitTime = boardView.AnimationData.removeSpeed,
            animationHash = EXPLODE_HASH,
            particles = boardView.AnimationData.matchParticles,
        });
        // Last of the six color entries. Besides empty, these are the only entries with shouldWait
        // set to true.
        animationDict.Add(TileType.color_5, new TileMorphInfo
        {
            shouldWait = true,
            waitTime = boardView.AnimationData.removeSpeed,
            animationHash = EXPLODE_HASH,
            particles = boardView.AnimationData.matchParticles,
        });
        // From here on, entries do not wait unless stated otherwise. The two rockets and the bomb
        // explode after a fixed 0.5 with no particles, so they read nothing from AnimationData.
        animationDict.Add(TileType.rocket_horizontal, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.rocket_vertical, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.bomb, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null,
        });
        // The six acorn colors share the rocket defaults: no wait, 0.5, EXPLODE_HASH and no
        // particles. Unlike ghost and box, acorn has no X variant.
        animationDict.Add(TileType.acorn_color_0, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.acorn_color_1, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.acorn_color_2, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.acorn_color_3, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.acorn_color_4, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.acorn_color_5, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });

        // The plain poop and the four giant poop quarters UL, UR, DL and DR all use the 0.5
        // explode defaults. Each quarter has its own identical entry, so a lookup for any of the
        // four succeeds.
        animationDict.Add(TileType.poop, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null,
        });
        animationDict.Add(TileType.giant_poop_UL, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null,
        });
        animationDict.Add(TileType.giant_poop_UR, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.giant_poop_DL, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        // DR completes the four giant poop quarters. A fifth quarter type would need its own Add
        // here.
        animationDict.Add(TileType.giant_poop_DR, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        // Ghost entries differ from the defaults only in their particles, which come from
        // AnimationData.ghostParticles. Unlike the color tiles, they do not wait.
        animationDict.Add(TileType.ghost_color_0, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = boardView.AnimationData.ghostParticles
        });
        animationDict.Add(TileType.ghost_color_1, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = boardView.AnimationData.ghostParticles
        });
        animationDict.Add(TileType.ghost_color_2, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = boardView.AnimationData.ghostParticles
        });
        animationDict.Add(TileType.ghost_color_3, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = boardView.AnimationData.ghostParticles
        });
        animationDict.Add(TileType.ghost_color_4, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = boardView.AnimationData.ghostParticles
        });
        animationDict.Add(TileType.ghost_color_5, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = boardView.AnimationData.ghostParticles
        });
        // The X variant completes seven identical ghost entries: colors 0 to 5 plus X.
        animationDict.Add(TileType.ghost_color_X, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = boardView.AnimationData.ghostParticles
        });
        // Box tiles form 21 entries: colors 0 to 5 and X, each at densities 0 to 2. Density 0
        // explodes with the longest box timing, 0.6.
        animationDict.Add(TileType.box_color_0_density_0, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .6f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.box_color_1_density_0, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .6f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.box_color_2_density_0, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .6f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.box_color_3_density_0, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .6f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.box_color_4_density_0, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .6f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.box_color_5_density_0, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .6f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        // Color X at density 0 matches the numbered colors, so every box color behaves the same at
        // this density.
        animationDict.Add(TileType.box_color_X_density_0, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .6f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        // Density 1 boxes take 0.4 and play MORPH_LAYER_1_HASH instead of exploding. Density 1 and
        // density 2 share the same wait time, so only the animator hash tells them apart.
        animationDict.Add(TileType.box_color_0_density_1, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .4f,
            animationHash = MORPH_LAYER_1_HASH,
            particles = null
        });
        animationDict.Add(TileType.box_color_1_density_1, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .4f,
            animationHash = MORPH_LAYER_1_HASH,
            particles = null
        });
        animationDict.Add(TileType.box_color_2_density_1, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .4f,
            animationHash = MORPH_LAYER_1_HASH,
            particles = null
        });
        animationDict.Add(TileType.box_color_3_density_1, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .4f,
            animationHash = MORPH_LAYER_1_HASH,
            particles = null
        });
        animationDict.Add(TileType.box_color_4_density_1, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .4f,
            animationHash = MORPH_LAYER_1_HASH,
            particles = null
        });
        animationDict.Add(TileType.box_color_5_density_1, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .4f,
            animationHash = MORPH_LAYER_1_HASH,
            particles = null
        });
        // Last density 1 entry. All seven colors at one density share a single hash.
        animationDict.Add(TileType.box_color_X_density_1, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .4f,
            animationHash = MORPH_LAYER_1_HASH,
            particles = null
        });
        // Density 2 keeps the 0.4 timing of density 1 but uses MORPH_LAYER_2_HASH.
        animationDict.Add(TileType.box_color_0_density_2, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .4f,
            animationHash = MORPH_LAYER_2_HASH,
            particles = null
        });
        animationDict.Add(TileType.box_color_1_density_2, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .4f,
            animationHash = MORPH_LAYER_2_HASH,
            particles = null
        });
        animationDict.Add(TileType.box_color_2_density_2, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .4f,
            animationHash = MORPH_LAYER_2_HASH,
            particles = null
        });
        animationDict.Add(TileType.box_color_3_density_2, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .4f,
            animationHash = MORPH_LAYER_2_HASH,
            particles = null
        });
        animationDict.Add(TileType.box_color_4_density_2, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .4f,
            animationHash = MORPH_LAYER_2_HASH,
            particles = null
        });
        animationDict.Add(TileType.box_color_5_density_2, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .4f,
            animationHash = MORPH_LAYER_2_HASH,
            particles = null
        });
        // Final box entry, making three entries for each of the seven colors.
        animationDict.Add(TileType.box_color_X_density_2, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .4f,
            animationHash = MORPH_LAYER_2_HASH,
            particles = null
        });

        // mushroom_color_0 is the only mushroom color that morphs. At 0.7 it has the longest fixed
        // wait in the table, while colors 1 to 5 explode after 0.5.
        animationDict.Add(TileType.mushroom_color_0, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .7f,
            animationHash = MORPH_HASH,
            particles = null
        });
        // Colors 1 to 5 use the common defaults rather than the color_0 settings above.
        animationDict.Add(TileType.mushroom_color_1, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.mushroom_color_2, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.mushroom_color_3, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.mushroom_color_4, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.mushroom_color_5, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        // The plain mushroom type morphs with 0.2, the shortest fixed wait in the table.
        animationDict.Add(TileType.mushroom, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .2f,
            animationHash = MORPH_HASH,
            particles = null
        });
        // Slime takes its timing from removeSpeed, like the color tiles, and uses slime particles,
        // like empty. It still does not wait and plays EXPLODE_HASH.
        animationDict.Add(TileType.slime, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = boardView.AnimationData.removeSpeed,
            animationHash = EXPLODE_HASH,
            particles = boardView.AnimationData.slimeParticles
        });
        // Donut and the density 0 giant donut quarters explode with the 0.5 default.
        animationDict.Add(TileType.donut, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.giant_donut_UL_density_0, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.giant_donut_UR_density_0, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.giant_donut_DL_density_0, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.giant_donut_DR_density_0, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        // Giant donut densities 1 and 2 keep 0.5 but switch to MORPH_HASH. Unlike the boxes, both
        // densities share one hash, so their entries are identical.
        animationDict.Add(TileType.giant_donut_UL_density_1, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = MORPH_HASH,
            particles = null
        });
        animationDict.Add(TileType.giant_donut_UR_density_1, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = MORPH_HASH,
            particles = null
        });
        animationDict.Add(TileType.giant_donut_DL_density_1, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = MORPH_HASH,
            particles = null
        });
        animationDict.Add(TileType.giant_donut_DR_density_1, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = MORPH_HASH,
            particles = null
        });
        // Density 2 repeats the density 1 settings for all four quarters.
        animationDict.Add(TileType.giant_donut_UL_density_2, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = MORPH_HASH,
            particles = null
        });
        animationDict.Add(TileType.giant_donut_UR_density_2, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = MORPH_HASH,
            particles = null
        });
        animationDict.Add(TileType.giant_donut_DL_density_2, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = MORPH_HASH,
            particles = null
        });
        animationDict.Add(TileType.giant_donut_DR_density_2, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = MORPH_HASH,
            particles = null
        });
        // Popcorn morphs with MORPH_HASH at 0.5 instead of exploding.
        animationDict.Add(TileType.popcorn, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .5f,
            animationHash = MORPH_HASH,
            particles = null
        });
        // sleepy_0 explodes while sleepy_1 morphs. Both use 0.3.
        animationDict.Add(TileType.sleepy_0, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .3f,
            animationHash = EXPLODE_HASH,
            particles = null
        });
        animationDict.Add(TileType.sleepy_1, new TileMorphInfo
        {
            shouldWait = false,
            waitTime = .3f,
            animationHash = MORPH_HASH,
            particles = null
        });
        // Publishing the finished table replaces any earlier one. A TileType with no Add above has
        // no entry, and reading it with the indexer throws KeyNotFoundException.
        tileMorphInfo = animationDict;
    }

    /// <summary>
    /// This function allows you to morph objects of different types into others while waiting appropriately, as
    /// dictated by the dictionary set in PopulateMorphInfo, which can be overriden.
    /// </summary>
    public static IEnumerator MorphAsSingles(List<BlastEventCollection> collection,
                                                    IBoardView boardView,
                                                    float delay = 0f,
                                                    bool? overrideShouldWait = null,
                                                    GameObject particles = null)
    {
        // A new collection is built on each call. The delay argument becomes its delayBetween and
        // defaults to 0.
        ReactionCollection coll = new ReactionCollection();
        coll.delayBetween = delay;
        // Events are added collection by collection in list order. For two collections holding 2
        // and 3 events, reactions 0 and 1 come from the first and reactions 2 to 4 from the
        // second.
        for (int j = 0; j < collection.Count; j++)
        {
            for (int i = 0; i < collection[j].eventsOut.Count; i++)
            {
                // Each event gets its own MorphSingle. All of them carry the same shouldWait
                // override and particles, and a null value is passed on unchanged.
                coll.Add(new MorphSingle()
                {
                    ev = collection[j].eventsOut[i],
                    shouldWait = overrideShouldWait,
                    otherParticles = particles,
                });
            }
        }
        // When run by StartCoroutine, yielding this enumerator makes the caller resume only after
        // the whole collection has finished. With no events, an empty collection is still
        // executed.
        yield return coll.DoExecute(boardView);
    }

    /// <summary>
    /// This overload works like the list version but reads a single collection's eventsOut.
    /// </summary>
    public static IEnumerator MorphAsSingles(BlastEventCollection collection,
                                                    IBoardView boardView,
                                                    float delay = 0f,
                                                    bool? overrideShouldWait = null,
                                                    GameObject overrideParticles = null)
    {
        ReactionCollection coll = new ReactionCollection();
        coll.delayBetween = delay;
        // Reactions follow eventsOut order, one MorphSingle per entry.
        for (int i = 0; i < collection.eventsOut.Count; i++)
        {
            coll.Add(new MorphSingle()
            {
                ev = collection.eventsOut[i],
                shouldWait = overrideShouldWait,
                otherParticles = overrideParticles,
            });
        }
        // The caller resumes only once the collection has run through.
        yield return coll.DoExecute(boardView);
    }

    /// <summary>
    /// This overload takes bare EventOut items. The reaction order matches the list order.
    /// </summary>
    public static IEnumerator MorphAsSingles(List<BlastEngine.EventOut> collection,
                                                    IBoardView boardView,
                                                    float delay = 0f,
                                                    bool? overrideShouldWait = null,
                                                    GameObject overrideParticles = null)
    {
        ReactionCollection coll = new ReactionCollection();
        coll.delayBetween = delay;
        // The same delay, override and particles are shared by every reaction built here.
        for (int i = 0; i < collection.Count; i++)
        {
            coll.Add(new MorphSingle()
            {
                ev = collection[i],
                shouldWait = overrideShouldWait,
                otherParticles = overrideParticles,
            });
        }
        // With an empty list, the executed collection holds no reactions.
        yield return coll.DoExecute(boardView);
    }

}
