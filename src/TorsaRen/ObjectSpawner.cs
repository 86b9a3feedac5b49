/*
 * Releases a batch of BouncingObject items in timed bursts from a spawn point. Each item gets a
 * random launch force, a target landing height and a sorting order taken from that height. Spawn
 * gathers and prepares the batch and enables the component. Update runs only while enabled and
 * pops items from the front of the list each burst until none are left.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace TorsaRen
{
    public class ObjectSpawner : SGBehaviour
    {
        public const string TweenDelaySpawn = "ObjectSpawnerTweenDelaySpawn";

        [SerializeField]
        [Tooltip("Time between each burst of objets")]
        private float burstInterval;

        [SerializeField]
        [Tooltip("Number of object per burst")]
        private int nbObjectPerBurst;

        [SerializeField]
        private Couple forceX;

        [SerializeField]
        private Couple forceY;

        [SerializeField]
        private Couple spawnAreaX;

        [SerializeField]
        private Couple spawnAreaY;

        [SerializeField]
        [Tooltip("Define the ground line")]
        private AnimationCurve ground;

        [SerializeField]
        private Couple groundOffsetY;

        [SerializeField]
        [Tooltip("Parent of spawned objects")]
        private Transform container;

        private float burstIntervalCnt = 0f;

        private Vector3 spawnPosition;

        private List<BouncingObject> objects;

        public Transform Container { get { return container; } }

        public int SortingOrderOrigin { get; set; }

        public bool IsSpawning { get { return enabled; } }

        /// <summary>
        /// Counts every child of container, not only objects from this spawner.
        /// </summary>
        public bool IsEmpty { get { return container.childCount == 0; } }

        protected override void Awake()
        {
            base.Awake();
            // Kept disabled so Update does nothing until Spawn enables it.
            enabled = false;
        }

        public void Spawn<T>(List<T> objects, Vector3 pos, float scaleCoef = 1f, float delay = 0f) where T : MonoBehaviour
        {
            if (objects != null && objects.Count > 0)
            {
                this.objects = new List<BouncingObject>();
                foreach (var o in objects)
                {
                    this.objects.Add(o.GetComponent<BouncingObject>());
                }

                spawnPosition = pos;
                burstIntervalCnt = 0;
                foreach (var o in this.objects)
                {
                    // Local scale is read before reparenting because SetParent keeps the world
                    // scale and would change localScale; the old value times scaleCoef is then
                    // reapplied.
                    Vector3 scale = o.transform.localScale * scaleCoef;
                    o.transform.SetParent(container);
                    o.transform.localScale = scale;
                    o.enabled = false;
                }

                // The id includes the instance id, so a new Spawn cancels only this spawner's
                // pending delayed start; IsSpawning stays false until that delay ends.
                DOTween.Kill(TweenDelaySpawn + GetInstanceID());
                if (delay == 0)
                {
                    enabled = true;
                }
                else
                {
                    DOVirtual.DelayedCall(delay, () => { enabled = true; }).SetId(TweenDelaySpawn + GetInstanceID());
                }
            }
        }

        private void Update()
        {
            if (burstIntervalCnt >= burstInterval)
            {
                burstIntervalCnt = 0;
                for (int i = 0; i < nbObjectPerBurst; i++)
                {
                    BouncingObject o = objects[0];
                    objects.RemoveAt(0);

                    // GetComponent yields null for an item without BouncingObject; reaching one
                    // stops the whole run.
                    if (o == null)
                    {
                        enabled = false;
                        return;
                    }

                    o.transform.position = spawnPosition + new Vector3(spawnAreaX.Rand, spawnAreaY.Rand);

                    Vector3 force = new Vector3(forceX.Rand, forceY.Rand);

                    // Normalises force.x over forceX: with Min -2 and Max 6, a force of 2 gives (2
                    // + 2) / (2 + 6) = 0.5, which is fed to the ground curve.
                    float ratioForceX = (forceX.Min * -1 + force.x) / (forceX.Min * -1 + forceX.Max);
                    float groundY = spawnPosition.y + groundOffsetY.Rand;
                    float objectTargetY = groundY + ground.Evaluate(ratioForceX) * Maths.RandSign;
                    bool isObjectOverGround = objectTargetY > groundY;
                    // The target Y is scaled by 100 and truncated, and its sign flips when below
                    // ground: a target of 1.5 above ground gives 150, and a target of -0.5 below
                    // ground gives 50.
                    int objectPseudoSortingOrder = ((int)(objectTargetY * 100)) * (isObjectOverGround ? 1 : -1);

                    o.SortingOrder = SortingOrderOrigin + objectPseudoSortingOrder;
                    o.Spawn(force, objectTargetY, groundY);

                    if (objects.Count == 0)
                    {
                        enabled = false;
                        return;
                    }
                }
            }
            burstIntervalCnt += SGTime.SmoothScaled;
        }
    }
}
