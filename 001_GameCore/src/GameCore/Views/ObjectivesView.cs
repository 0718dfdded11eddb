/*
 * Draws the objective bar and animates progress towards it, driven entirely by notifications. A
 * whole Objective array rebuilds every slot, and a single Objective refreshes the slots that have
 * the same element. A move's event data spawns tile copies that fly from the board to their
 * objective icon, and popcorn hits spawn popcorn through a PopCornController. Poop tiles are
 * queued separately and wait for the Fly Poop Objective notification before they fly. Once each
 * tile's flight time has passed, its slot plays a particle burst and a bounce.
 */
using GameCore.ObjectPool;
using GameCore.Objectives;
using MidaVel.Plugin.Backend;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameCore.Views
{
    public class ObjectivesView : MonoBehaviour
    {
        public GamePieceCache cache;
        /// <summary>
        /// Slot arrays: currentObjectives, ObjectiveImages, ObjectiveCount and ObjectiveCheckMarks
        /// are indexed by objective position, and each must be at least as long as the objectives
        /// array.
        /// </summary>
        public GameObject[] currentObjectives;
        public Image[] ObjectiveImages;
        public TextMeshProUGUI[] ObjectiveCount;
        public Image[] ObjectiveCheckMarks;
        /// <summary>
        /// The last array received; counts and types are always read from here, including for
        /// single-objective updates.
        /// </summary>
        public Objective[] objectives;

        public Sprite Bubbles;
        public Sprite PopcornSprite;
        public Sprite BoxColor;
        public Sprite GhostColor;
        public Sprite MushroomColor;

        /// <summary>
        /// Delay in seconds between launching successive fly tiles; at 0.01, ten tiles launch over
        /// about 0.1 seconds.
        /// </summary>
        public float flyDealyPerTile = 0.01f;


        public GameObject popcornController;
        public GameObject tempTile;
        public GameObject ghostFlyTile;
        public GameObject poopFlyTile;
        public GameObject objectiveGetParticles;

        /// <summary>
        /// Fly tiles waiting to launch, each paired with the slot it bounces when it arrives; the
        /// poop list is drained separately.
        /// </summary>
        List<TilesAnimation> tilesAnimation = new List<TilesAnimation>();
        List<TilesAnimation> poopTilesAnimation = new List<TilesAnimation>();

        PopCornController popcornCtrl;
        /// <summary>
        /// flyPoop is set by Fly Poop Objective and releases the poop list. poopIsRunning keeps a
        /// single coroutine draining that list. breakObjectivesLoop is set by each Create call, so
        /// only one fly tile is made per output event.
        /// </summary>
        bool flyPoop = false;
        bool poopIsRunning = false;
        bool breakObjectivesLoop = false;

        #region Mono Functions
        void OnEnable()
        {
            Notifications.Instance.Register("New Objectives Added", OnObjectivesUpdated);
            Notifications.Instance.Register("Objective Updated", OnObjectivesUpdated);            
            Notifications.Instance.Register("PopCorn Block Hited", OnPopcornHit);

            Notifications.Instance.Register("Fly Objective", AnimateGoalObjective);
            Notifications.Instance.Register("Fly Poop Objective", StartFlyPoop);
        }

        void OnDisable() 
        {
            Notifications.Instance.Unregister("New Objectives Added", OnObjectivesUpdated);
            Notifications.Instance.Unregister("Objective Updated", OnObjectivesUpdated);
            Notifications.Instance.Unregister("PopCorn Block Hited", OnPopcornHit);

            Notifications.Instance.Unregister("Fly Objective", AnimateGoalObjective);
            Notifications.Instance.Unregister("Fly Poop Objective", StartFlyPoop);
        }

        /// <summary>
        /// Every count label starts visible and every check mark hidden; a slot swaps them when its
        /// remaining count reaches 0.
        /// </summary>
        private void Start()
        {
            for(int i = 0; i < ObjectiveCount.Length; i++)
            {
                ObjectiveCount[i].gameObject.SetActive(true);
                ObjectiveCheckMarks[i].gameObject.SetActive(false);
            }
        }
        #endregion

        #region Notification Delegates

        //Replece Bar and coutn update
        private void OnObjectivesUpdated(object payload)
        {
            // A whole array replaces the stored objectives and rebuilds every slot; slots beyond
            // the array's length are hidden.
            if (payload is Objective[])
            {
                this.objectives = payload as Objective[];

                for (int i = 0; i < currentObjectives.Length; i++)
                {
                    currentObjectives[i].gameObject.SetActive(i < objectives.Length);
                }

                for (int i = 0; i < objectives.Length; i++)
                {
                    // The sprite is chosen by objective type first, then by element, and falls
                    // back to the cache's UI sprite for the element.
                    if(objectives[i].type == ObjectiveType.RemoveBubbles)
                    {
                        ObjectiveImages[i].sprite = Bubbles;
                    }
                    else if (objectives[i].type == ObjectiveType.PopPopcorn)
                    {
                        // Besides setting the sprite, every array update that contains a popcorn
                        // objective instantiates another PopCornController under this object's
                        // parent, and popcornCtrl keeps only the latest one.
                        ObjectiveImages[i].sprite = PopcornSprite;
                        //create one new pop

                        popcornCtrl = Instantiate(popcornController, this.transform.parent).GetComponent<PopCornController>();
                    }
                    else if (objectives[i].Element == (byte)TileType.box_color)
                    {
                        ObjectiveImages[i].sprite = BoxColor;
                    }
                    else if (objectives[i].Element == (byte)TileType.ghost_color_0)
                    {
                        ObjectiveImages[i].sprite = GhostColor;
                    }
                    else if (objectives[i].Element == (byte)TileType.mushroom)
                    {
                        ObjectiveImages[i].sprite = MushroomColor;
                    }
                    else
                    {
                        ObjectiveImages[i].sprite = cache.Lookup.GetUISprite(objectives[i].Element);
                    }

                    // The remaining count is clamped to 0..999; for example, size 20 with 23
                    // achieved shows 0 and swaps the label for the check mark.
                    int currentCount = Mathf.Clamp(objectives[i].size - objectives[i].achieved, 0, 999);
                    string before = ObjectiveCount[i].text;
                    ObjectiveCount[i].text = currentCount.ToString();

                    if (currentCount == 0)
                    {
                        ObjectiveCount[i].gameObject.SetActive(false);
                        ObjectiveCheckMarks[i].gameObject.SetActive(true);
                    }


                    // The bounce plays whenever the label text changes, in either direction,
                    // including on the first fill if the label's starting text differs, because
                    // old and new are compared as strings.
                    if (before != ObjectiveCount[i].text)
                    {
                        AnimateObjectiveIncrease(currentObjectives[i]);
                    }
                }

            }

            else if(payload is Objective)
            {
                // A single objective only selects slots: every slot whose stored Element equals
                // the payload's Element is refreshed, and the count shown comes from the stored
                // array, not from the payload.
                var tmp = (Objective)payload;
                for (int i = 0; i < objectives.Length; i++)
                {
                    if(tmp.Element == objectives[i].Element)
                    {
                        int currentCount = Mathf.Clamp(objectives[i].size - objectives[i].achieved, 0, 999);

                        if(tmp.type == ObjectiveType.RemoveBubbles)
                        {
                            ObjectiveImages[i].sprite = Bubbles;
                        }
                        else if (objectives[i].type == ObjectiveType.PopPopcorn)
                        {
                            ObjectiveImages[i].sprite = PopcornSprite;
                        }else if (objectives[i].Element == (byte)TileType.box_color)
                        {
                            ObjectiveImages[i].sprite = BoxColor;
                        }
                        else if (objectives[i].Element == (byte)TileType.ghost_color_0)
                        {
                            ObjectiveImages[i].sprite = GhostColor;
                        }
                        else if (objectives[i].Element == (byte)TileType.mushroom)
                        {
                            ObjectiveImages[i].sprite = MushroomColor;
                        }
                        else
                        {
                            ObjectiveImages[i].sprite = cache.Lookup.GetUISprite(objectives[i].Element);
                        }

                        // The label must already hold an integer here, as the array path writes
                        // one; any other text makes int.Parse throw.
                        int before = int.Parse(ObjectiveCount[i].text);
                        ObjectiveCount[i].text = currentCount.ToString();

                        if (currentCount == 0)
                        {
                            ObjectiveCount[i].gameObject.SetActive(false);
                            ObjectiveCheckMarks[i].gameObject.SetActive(true);
                        }

                        if (before != currentCount)
                        {
                            // Unlike the array path, the bounce plays only when the remaining
                            // count dropped below the shown value. Example: shown 5 and now 3
                            // bounces; shown 3 and now 5 does not.
                            if (objectives[i].size - objectives[i].achieved < before)
                                AnimateObjectiveIncrease(currentObjectives[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A Vector2 payload is the hit position; other payloads are ignored.
        /// </summary>
        private void OnPopcornHit(object payload)
        {
            if(payload is Vector2)
            {
                var tmp = (Vector2)payload;

                // Unity's null check is also true for a destroyed controller, so a new one is
                // created in either case.
                if(popcornCtrl == null)
                {
                    //recreate when list empty
                    popcornCtrl = Instantiate(popcornController, this.transform.parent).GetComponent<PopCornController>();
                }

                for (int i = 0; i < objectives.Length; i++)
                {
                    if (objectives[i].type == ObjectiveType.PopPopcorn)
                    {
                        // The index is copied because the lambda runs later, after the loop has
                        // moved on; capturing i directly would make every callback see the loop's
                        // final value.
                        int objectiveNumber = i;

                        //create one new popCorn on the board
                        popcornCtrl.CreateNewPop(tmp, ObjectiveImages[i].transform.position, () => {
                            //do scale after landing
                            AnimateObjectiveIncrease(currentObjectives[objectiveNumber]);
                        });
                    }
                }
            }

        }

        /// <summary>
        /// Spawns the particle burst at the slot's centre and restarts the bounce. Stopping by name
        /// ends every ScaleUpBounce started by name on this component, so only the newest slot
        /// keeps bouncing.
        /// </summary>
        void AnimateObjectiveIncrease(GameObject objectiveObj)
        {
            GameObject go = Instantiate(objectiveGetParticles);
            go.transform.SetParent(objectiveObj.transform, true);
            go.transform.localPosition = Vector3.zero;

            StopCoroutine("ScaleUpBounce");
            StartCoroutine("ScaleUpBounce", objectiveObj);
        }

        /// <summary>
        /// t advances at twice the frame time, so the bounce lasts about half a second; x and y
        /// follow the StaticScaleBounce curve and z is set to 0.
        /// </summary>
        IEnumerator ScaleUpBounce(GameObject objectiveObj)
        {
            float t = 0f;
            while (t < 1f)
            {
                objectiveObj.transform.localScale = new Vector3(Curves.Instance.StaticScaleBounce.Evaluate(t), Curves.Instance.StaticScaleBounce.Evaluate(t), 0f);
                t += Time.deltaTime * 2f;
                yield return null;
            }
        }

        /// <summary>
        /// Turns one move's event data into fly tiles. Only Destroy and FallInside events caused by
        /// a swap or match are examined. For each of their output events with a nonzero previous
        /// tile type, objectives are tried in order, skipping those already at 0 remaining. The
        /// first objective that creates a tile ends the search for that output event.
        /// </summary>
        void AnimateGoalObjective(object payload)
        {
            var temp = new List<Objective>(objectives);
            if(payload is BlastEngine.EventData)
            {
                BlastEngine.EventData data = (BlastEngine.EventData)payload;

                for (int i = 0; i < data.events.Count; i++)
                {
                    if(data.events[i].typeOf == TranslatedEventType.Destroy || data.events[i].typeOf == TranslatedEventType.FallInside)
                    {

                        if (data.events[i].triggerType == TriggerType.swap || data.events[i].triggerType == TriggerType.match)
                        {
                            for (int k = 0; k < data.events[i].eventsOut.Count; k++)
                            {
                                breakObjectivesLoop = false;
                                if (data.events[i].eventsOut[k].prev_tile_type != 0)
                                {
                                    for (int j = 0; j < objectives.Length; j++)
                                    {
                                        breakObjectivesLoop = false;
                                        // objectiveIndex stays at slot 0 when no objective with
                                        // the searched element exists.
                                        int objectiveIndex = 0;
                                        if (Mathf.Clamp(objectives[j].size - objectives[j].achieved, 0, 999) != 0)
                                        {
                                            switch (objectives[j].type)
                                            {
                                                case ObjectiveType.RemoveElements:
                                                    // RemoveElements accepts only acorn colours, and
                                                    // only the colour this objective names.
                                                    if (((TileType)data.events[i].eventsOut[k].prev_tile_type == TileType.acorn_color_0 ||
                                                        (TileType)data.events[i].eventsOut[k].prev_tile_type == TileType.acorn_color_1 ||
                                                        (TileType)data.events[i].eventsOut[k].prev_tile_type == TileType.acorn_color_2 ||
                                                        (TileType)data.events[i].eventsOut[k].prev_tile_type == TileType.acorn_color_3 ||
                                                        (TileType)data.events[i].eventsOut[k].prev_tile_type == TileType.acorn_color_4 ||
                                                        (TileType)data.events[i].eventsOut[k].prev_tile_type == TileType.acorn_color_5) &&
                                                        data.events[i].eventsOut[k].prev_tile_type == (byte)objectives[j].RemoveElementsType)
                                                    {
                                                        CreateFlyTile(tempTile,
                                                        EngineUtility.IndexToPosition((int)data.events[i].eventsOut[k].idx, data.level.width), //Start Pos
                                                        ObjectiveImages[j].transform, //Target Pos
                                                        cache.Lookup.GetUISprite((int)data.events[i].eventsOut[k].prev_tile_type), j);
                                                    }
                                                    break;

                                                case ObjectiveType.RemoveAllFromBoard:

                                                    // Any of ghost colours 0 to 5 flies to the slot of
                                                    // the last objective whose Element is ghost_color_0,
                                                    // found by scanning all objectives.
                                                    if (((TileType)data.events[i].eventsOut[k].prev_tile_type == TileType.ghost_color_0 ||
                                                        (TileType)data.events[i].eventsOut[k].prev_tile_type == TileType.ghost_color_1 ||
                                                        (TileType)data.events[i].eventsOut[k].prev_tile_type == TileType.ghost_color_2 ||
                                                        (TileType)data.events[i].eventsOut[k].prev_tile_type == TileType.ghost_color_3 ||
                                                        (TileType)data.events[i].eventsOut[k].prev_tile_type == TileType.ghost_color_4 ||
                                                        (TileType)data.events[i].eventsOut[k].prev_tile_type == TileType.ghost_color_5))
                                                    {
                                                        for (int l = 0; l < objectives.Length; l++)
                                                        {
                                                            if (objectives[l].Element == (byte)TileType.ghost_color_0)
                                                            {
                                                                objectiveIndex = l;
                                                            } 
                                                        }
                                                        CreateFlyTile(ghostFlyTile,
                                                        EngineUtility.IndexToPosition((int)data.events[i].eventsOut[k].idx, data.level.width), //Start Pos
                                                        ObjectiveImages[objectiveIndex].transform, //Target Pos
                                                        cache.Lookup.GetUISprite((int)data.events[i].eventsOut[k].prev_tile_type), objectiveIndex);
                                                    }
                                                    else if ((TileType)data.events[i].eventsOut[k].prev_tile_type == TileType.ghost_color_X)
                                                    {
                                                        for (int l = 0; l < objectives.Length; l++)
                                                        {
                                                            if (objectives[l].Element == (byte)TileType.ghost_color_X)
                                                            {
                                                                objectiveIndex = l;
                                                            }
                                                        }
                                                        // A ghost_color_X tile flies only when it matches
                                                        // objective j's removeFromBoardElements; it moves
                                                        // toward slot j, while the bounce goes to the last
                                                        // objective whose Element is ghost_color_X.
                                                        if (data.events[i].eventsOut[k].prev_tile_type == objectives[j].removeFromBoardElements)
                                                        {
                                                            CreateFlyTile(ghostFlyTile,
                                                           EngineUtility.IndexToPosition((int)data.events[i].eventsOut[k].idx, data.level.width), //Start Pos
                                                           ObjectiveImages[j].transform, //Target Pos
                                                           cache.Lookup.GetUISprite((int)data.events[i].eventsOut[k].prev_tile_type), objectiveIndex);
                                                        }
                                                    }
                                                    else if (data.events[i].eventsOut[k].prev_tile_type >= (uint)TileType.mushroom_color_0 &&
                                                        data.events[i].eventsOut[k].prev_tile_type <= (uint)TileType.mushroom_color_5)
                                                    {
                                                        // Every tile type from mushroom_color_0 through
                                                        // mushroom_color_5 counts as a mushroom and flies,
                                                        // using the ordinary fly tile, to the last objective
                                                        // whose Element is mushroom.
                                                        for (int l = 0; l < objectives.Length; l++)
                                                        {
                                                            if (objectives[l].Element == (byte)TileType.mushroom)
                                                            {
                                                                objectiveIndex = l;
                                                            }
                                                        }
                                                        CreateFlyTile(tempTile,
                                                        EngineUtility.IndexToPosition((int)data.events[i].eventsOut[k].idx, data.level.width), //Start Pos
                                                        ObjectiveImages[objectiveIndex].transform, //Target Pos
                                                        cache.Lookup.GetUISprite((int)data.events[i].eventsOut[k].prev_tile_type), objectiveIndex);
                                                    }
                                                    break;

                                                case ObjectiveType.MoveToBottom:

                                                    // MoveToBottom reacts only to FallInside events. The
                                                    // poop sprite starts at the idx_swap_with cell moved
                                                    // 0.3 units lower, and CreatePoopFlyTile then raises
                                                    // it by 1, so it starts 0.7 units above that cell.
                                                    if (data.events[i].typeOf == TranslatedEventType.FallInside)
                                                    {
                                                        CreatePoopFlyTile(poopFlyTile,
                                                        EngineUtility.IndexToPosition((int)data.events[i].eventsOut[k].idx_swap_with, data.level.width) - new Vector3(0, 0.3f,0), //Start Pos
                                                        ObjectiveImages[j].transform, //Target Pos
                                                        cache.Lookup.GetUISprite((byte)TileType.poop), j);
                                                    }
                                                    break;
                                                default:
                                                    break;
                                            }

                                            if (breakObjectivesLoop)
                                            {
                                                break;
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }

                // Starts the launch coroutine once per event payload, even when no tile was
                // queued.
                StartCoroutine(StartFlyAnimation());
            }
        }

        /// <summary>
        /// Clones the template under the template's own parent, places it 0.4 units above the board
        /// position, aims its MovingAnimation at the slot image and queues it; StartFlyAnimation
        /// activates it later.
        /// </summary>
        void CreateFlyTile(GameObject flyTileGO, Vector3 startPos, Transform targetPos, Sprite sprite, int objectiveNum)
        {
            breakObjectivesLoop = true;

            var go = GameObject.Instantiate(flyTileGO, flyTileGO.transform.parent);
            go.GetComponent<SpriteRenderer>().sprite = sprite;
            go.transform.position = startPos;
            go.transform.position = new Vector2(go.transform.position.x, go.transform.position.y + 0.4f);
            go.GetComponent<MovingAnimation>().SetupObjects(go.transform, go.transform, targetPos, true);

            tilesAnimation.Add(new TilesAnimation { objectiveNumber = objectiveNum, tileGameObject = go});
        }

        /// <summary>
        /// Same as CreateFlyTile but raised by 1 unit and queued on the poop list. The first poop
        /// tile of a batch starts FlyPoopAfterRemove, and later ones join the list it is already
        /// draining.
        /// </summary>
        void CreatePoopFlyTile(GameObject flyTileGO, Vector3 startPos, Transform targetPos, Sprite sprite, int objectiveNum)
        {
            breakObjectivesLoop = true;

            var go = GameObject.Instantiate(flyTileGO, flyTileGO.transform.parent);
            go.GetComponent<SpriteRenderer>().sprite = sprite;
            go.transform.position = startPos;
            go.transform.position = new Vector2(go.transform.position.x, go.transform.position.y + 1);
            go.GetComponent<MovingAnimation>().SetupObjects(go.transform, go.transform, targetPos, true);

            poopTilesAnimation.Add(new TilesAnimation { objectiveNumber = objectiveNum, tileGameObject = go });

            if (!poopIsRunning)
                StartCoroutine(FlyPoopAfterRemove());
        }

        #endregion

        #region Fly Animations
        /// <summary>
        /// Takes the current list and puts an empty one in its place first, so tiles queued by a
        /// later move while this one is still launching go to the next run instead of changing this
        /// loop.
        /// </summary>
        IEnumerator StartFlyAnimation()
        {
            var flying = tilesAnimation;
            tilesAnimation = new List<TilesAnimation>();
            for (int i = 0; i < flying.Count; i++)
            {
                flying[i].tileGameObject.SetActive(true);
                var tmp = flying[i].tileGameObject.GetComponent<MovingAnimation>();
                StartCoroutine(tmp.StartAnimation());

                // The bounce is timed to the flight: it waits the animation's start delay plus its
                // duration, then plays on the tile's slot.
                StartCoroutine(ScaleObjectiveBuble(tmp.duration + tmp.startAnimationDelay, flying[i].objectiveNumber));

                yield return new WaitForSeconds(flyDealyPerTile);
            }
        }

        IEnumerator ScaleObjectiveBuble(float waitTime,  int objectiveNum)
        {
            yield return new WaitForSeconds(waitTime);
            AnimateObjectiveIncrease(currentObjectives[objectiveNum]);
        }

        /// <summary>
        /// Only sets the flag; FlyPoopAfterRemove polls it each frame.
        /// </summary>
        void StartFlyPoop(object payload)
        {
            this.flyPoop = true;
        }

        /// <summary>
        /// Waits frame by frame for the flag, then launches the poop tiles one by one. Count is
        /// read on every pass, so tiles added during the per-tile waits are launched too. No frame
        /// passes between the loop's end and the reset, so no tile is lost to the new list.
        /// </summary>
        IEnumerator FlyPoopAfterRemove()
        {
            poopIsRunning = true;
            //get information that the element are removed
            while (!flyPoop)
            {
                yield return null;
            }

            for (int i = 0; i < poopTilesAnimation.Count; i++)
            {
                // Here each tile is shown before the delay and started after it, the reverse of
                // StartFlyAnimation's order.
                poopTilesAnimation[i].tileGameObject.SetActive(true);
                yield return new WaitForSeconds(flyDealyPerTile);
                var tmp = poopTilesAnimation[i].tileGameObject.GetComponent<MovingAnimation>();
                StartCoroutine(tmp.StartAnimation());

                StartCoroutine(ScaleObjectiveBuble(tmp.duration + tmp.startAnimationDelay, poopTilesAnimation[i].objectiveNumber));
            }

            // Resetting flyPoop makes the next batch wait for a new notification; a notification
            // that arrives while no batch is queued leaves the flag set, so the next batch flies
            // without waiting.
            poopTilesAnimation = new List<TilesAnimation>();
            flyPoop = false;
            poopIsRunning = false;
        }
        #endregion

        /// <summary>
        /// Pairs a cloned fly tile with the slot index whose icon bounces when it lands.
        /// </summary>
        private class TilesAnimation
        {
            public GameObject tileGameObject;
            public int objectiveNumber;
        }
    }
}
