/*
 * Wraps a Resources.LoadAsync request as an ObjectLoadOperation, exposing its completion, progress
 * and loaded asset. The load starts in the constructor.
 */
using System;
using AssetBundles;
using UnityEngine;
using UnityEngine.SceneManagement;
using Client.Utils;
using AssetBundles.Runtime;

namespace Client
{
    public class LoadAssetFromResourcesOperation<T> : ObjectLoadOperation<T> where T : UnityEngine.Object
    {
        private ResourceRequest request;

        public LoadAssetFromResourcesOperation(string name)
        {
            request = Resources.LoadAsync<T>(name);
        }

        /// <summary>
        /// The negation of isDone, so a waiter stops on the same frame that the request completes.
        /// </summary>
        public override bool keepWaiting { get { return !request.isDone; } }
        public override T Object { get { return (T)request.asset; } }
        public override bool isDone { get { return request.isDone; } }
        public override float progress { get { return request.progress; } }
    }
}
