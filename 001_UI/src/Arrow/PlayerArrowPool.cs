/*
 * Keeps a queue of inactive ContenderArrow instances and exposes the most recently awakened pool
 * as the static Instance. OnAwake starts a coroutine that fills the queue with twelve arrows, one
 * per frame. GetArrow reuses a queued arrow, or instantiates a new one when the queue is empty.
 * ReturnArrow deactivates an arrow and queues it, so extra arrows created on demand make the pool
 * grow once they are returned.
 */
using System.Collections;
using System.Collections.Generic;
using Arrow;
using Core;
using Legacy.TeamsAndContenders;
using UnityEngine;

namespace Arrow
{
    public class PlayerArrowPool : CoreBehaviour
    {
        public static PlayerArrowPool Instance { get; private set; }

        private const int ARROWS_INITIAL_POOL_CAPACITY = 12;

        [SerializeField] private GameObject _arrowPrefab;

        private Queue<ContenderArrow> _arrows;

        protected override void OnAwake()
        {
            base.OnAwake();
            _arrows = new Queue<ContenderArrow>(ARROWS_INITIAL_POOL_CAPACITY);
            StartCoroutine(PrepareArrowsPool());
            Instance = this;
        }

        private IEnumerator PrepareArrowsPool()
        {
            for (var i = 0; i < ARROWS_INITIAL_POOL_CAPACITY; i++)
            {
                var arrow = Instantiate(_arrowPrefab).GetComponent<ContenderArrow>();
                arrow.gameObject.SetActive(false);

                _arrows.Enqueue(arrow);
                yield return null;
            }
        }

        public ContenderArrow GetArrow()
        {
            // This branch creates a fresh instance when the coroutine has not yet filled the queue
            // or every arrow is in use. That instance joins the queue only when ReturnArrow is
            // called.
            if (_arrows.Count < 1)
            {
                return Instantiate(_arrowPrefab, Vector3.zero, Quaternion.identity).GetComponent<ContenderArrow>();
            }

            var arrow = _arrows.Dequeue();

            arrow.transform.position = Vector3.zero;
            arrow.transform.rotation = Quaternion.identity;
            arrow.gameObject.SetActive(true);

            return arrow;
        }

        public void ReturnArrow(ContenderArrow arrow)
        {
            arrow.gameObject.SetActive(false);
            _arrows.Enqueue(arrow);
        }
    }
}
