/*
 * Morphs every destroyed event as a single tile through `TileMorphHelper`, and finishes only when
 * that morph sequence has completed.
 */
using System.Collections;
using System.Collections.Generic;
using static GameCore.BlastEngine;
using UnityEngine;
using MidaVel.Plugin.Backend;

namespace GameCore
{
    public class RemoveBasic : Reaction
    {
        public BlastEventCollection destroyedEvents = new BlastEventCollection();
        public override IEnumerator DoExecute(IBoardView boardView)
        {
            yield return TileMorphHelper.MorphAsSingles(destroyedEvents, boardView);
        }
    }
}
