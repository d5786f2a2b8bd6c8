/*
 * Detects contact with other cars through six thin trigger boxes, one on each face of this
 * object's BoxCollider. Awake gives each trigger that collider as its parent, and CollidingWithCar
 * reports whether any face sees another car. RecaclulateTriggerSizes rebuilds the faces whenever
 * the collider changes size, as it does after a model load.
 */
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Makes Awake also run in the editor, so triggers get their parent without entering play mode.
	/// </summary>
	[ExecuteInEditMode]
	public class CollisionChecker : MonoBehaviour
	{
		[Header("Triggers")]
		public TriggerChecker Front;
		public TriggerChecker Back;
		public TriggerChecker Left;
		public TriggerChecker Right;
		public TriggerChecker Bottom;
		public TriggerChecker Top;

        private void Awake()
        {
            var coll = GetComponent<BoxCollider>();
            Front.parent = coll;
            Back.parent = coll;
            Left.parent = coll;
            Right.parent = coll;
            Bottom.parent = coll;
            Top.parent = coll;
        }

        public bool CollidingWithCar()
		{
			return Front.IsOtherCar ||
				Back.IsOtherCar ||
				Left.IsOtherCar ||
				Right.IsOtherCar ||
				Bottom.IsOtherCar ||
				Top.IsOtherCar;
		}

        /// <summary>
        /// Each face is 0.1 units thick and spans 95 percent of the side it covers.
        /// </summary>
        private const float TriggerCollSize = 0.1f;
        private const float TriggerCollSizeKoeff = 0.95f;

        /// <summary>
        /// Can also be run by hand from the component's context menu.
        /// </summary>
        [ContextMenu("RecaclulateTriggerSizes")]
        public void RecaclulateTriggerSizes()
        {
            var baseColl = GetComponent<BoxCollider>();

            Front.gameObject.transform.localPosition = Vector3.zero;
            var frontColl = Front.gameObject.GetComponent<BoxCollider>();
            frontColl.center = new Vector3(0, 0, baseColl.size.z / 2);
            frontColl.size = new Vector3(baseColl.size.x * TriggerCollSizeKoeff, baseColl.size.y * TriggerCollSizeKoeff, TriggerCollSize);

            Back.gameObject.transform.localPosition = Vector3.zero;
            var backColl = Back.gameObject.GetComponent<BoxCollider>();
            backColl.center = new Vector3(0, 0, -baseColl.size.z / 2);
            backColl.size = new Vector3(baseColl.size.x * TriggerCollSizeKoeff, baseColl.size.y * TriggerCollSizeKoeff, TriggerCollSize);

            Left.gameObject.transform.localPosition = Vector3.zero;
            var leftColl = Left.gameObject.GetComponent<BoxCollider>();
            leftColl.center = new Vector3(-baseColl.size.x / 2, 0, 0);
            leftColl.size = new Vector3(TriggerCollSize, baseColl.size.y * TriggerCollSizeKoeff, baseColl.size.z * TriggerCollSizeKoeff);

            Right.gameObject.transform.localPosition = Vector3.zero;
            var rightColl = Right.gameObject.GetComponent<BoxCollider>();
            rightColl.center = new Vector3(baseColl.size.x / 2, 0, 0);
            rightColl.size = new Vector3(TriggerCollSize, baseColl.size.y * TriggerCollSizeKoeff, baseColl.size.z * TriggerCollSizeKoeff);

            Top.gameObject.transform.localPosition = Vector3.zero;
            var topColl = Top.gameObject.GetComponent<BoxCollider>();
            topColl.center = new Vector3(0, baseColl.size.y / 2, 0);
            topColl.size = new Vector3(baseColl.size.x * TriggerCollSizeKoeff, TriggerCollSize, baseColl.size.z * TriggerCollSizeKoeff);

            Bottom.gameObject.transform.localPosition = Vector3.zero;
            var bottomColl = Bottom.gameObject.GetComponent<BoxCollider>();
            bottomColl.center = new Vector3(0, -baseColl.size.y / 2, 0);
            bottomColl.size = new Vector3(baseColl.size.x * TriggerCollSizeKoeff, TriggerCollSize, baseColl.size.z * TriggerCollSizeKoeff);
        }
    }
}
