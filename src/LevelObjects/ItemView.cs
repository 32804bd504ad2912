/*
 * Forwards Unity's lifecycle and collision callbacks to protected virtual hooks that subclasses
 * override, and binds the view to one item at a time. AttachTo unsubscribes from the previous
 * item's interactor events, runs the detach hook and then the onDetachItem delegate, stores the
 * new item, runs the attach hook and delegate, and only then subscribes. While attached, an added
 * interactor is instantiated through Factory.Instance under this transform, and a removed one is
 * destroyed by matching child InteractorViews on instance id.
 */
using UnityEngine;
using System;

namespace LevelObjects
{
    public class ItemView : MMO.Client.Unity.Items.ItemViewMain
    {
        public System.Action onAttachItem;
        public System.Action onDetachItem;

        /// <summary>
        /// Returns 0 here; subclasses override it to report a different delay.
        /// </summary>
        public virtual float DestroyDelay
        {
            get { return 0; }
        }

        void Start()
        {
            OnStart();
        }

        // Update is called every frame, if the MonoBehaviour is enabled.
        void Update()
        {
            OnUpdate();
        }

        void LateUpdate()
        {
            OnLateUpdate();
        }

        void OnDestroy()
        {
            OnEnd();
        }

        void OnCollisionEnter(Collision col)
        {
            OnCollision(col);
        }

        /// <summary>
        /// Passing null only detaches. Passing the current item again removes its handlers and adds
        /// them back, so the handlers are never registered twice.
        /// </summary>
        public void AttachTo(MMO.Client.Unity.Item item)
        {
            if (Item != null)
            {
                Item.AddInteractor -= OnAddInteractor;
                Item.RemoveInteractor -= OnRemoveInteractor;

                OnDetachItem();
                if (onDetachItem != null)
                    onDetachItem();
            }

            if (item != null)
            {
                Item = item;
                OnAttachItem();
                if (onAttachItem != null)
                    onAttachItem();

                Item.AddInteractor += OnAddInteractor;
                Item.RemoveInteractor += OnRemoveInteractor;
            }
            else
            {
                Item = null;
            }
        }

        public virtual void HideFromRadar(bool bHide)
        {
        }

        protected virtual void OnAddInteractor(MMO.Client.Unity.Item item, int interactorId, int iInstanceId)
        {
            // The new interactor is parented under this view's transform, which is what lets
            // OnRemoveInteractor find it among the direct children.
            Factory.Instance.InstanceInteractor(interactorId, iInstanceId, transform);
        }

        /// <summary>
        /// Only direct children are checked, and every one whose InteractorView has the given
        /// instance id is destroyed. Destroy is deferred to the end of the frame, so childCount and
        /// GetChild stay valid during the loop.
        /// </summary>
        protected virtual void OnRemoveInteractor(MMO.Client.Unity.Item item, int iInstanceId)
        {
            int iCount = transform.childCount;
            for (int i = 0; i < iCount; i++)
            {
                InteractorView view = transform.GetChild(i).GetComponent<InteractorView>();
                if (view != null)
                {
                    if (view.InstanceId == iInstanceId)
                    {
                        GameObject.Destroy(view.gameObject);
                    }
                }
            }
        }

        protected virtual void OnAttachItem()
        {
        }

        protected virtual void OnDetachItem()
        {
        }

        protected virtual void OnCollision(Collision col)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnLateUpdate()
        {
        }

        protected virtual void OnEnd()
        {
        }
    }
}
