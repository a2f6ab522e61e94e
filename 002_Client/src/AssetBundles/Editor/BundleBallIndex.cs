/*
 * Keeps a serializable set of balls in which each asset bundle belongs to at most one ball. Init
 * rebuilds a name-to-ball dictionary from Balls, and BallForBundle scans every ball for a bundle.
 * MoveBundle uses both to take a bundle out of its current ball and insert it, sorted, into
 * another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AssetBundles.Editor
{
    [System.Serializable]
    public class BundleBallIndex
    {
        public BundleBall[] Balls;

        /// <summary>
        /// Cache keyed by ball name; when two balls share a name, the later one replaces the
        /// earlier entry.
        /// </summary>
        System.Collections.Generic.Dictionary<string, BundleBall> ballsDict;

        public void Init()
        {
            if (ballsDict == null)
            {
                ballsDict = new System.Collections.Generic.Dictionary<string, BundleBall>(Balls.Length);
            }
            else
            {
                ballsDict.Clear();
            }

            foreach (var ball in Balls)
            {
                ballsDict[ball.Name] = ball;
            }
        }

        public void MoveBundle(string bundleName, string ballName)
        {
            // The cache is rebuilt on every move, so edits made to Balls since the last call are
            // seen.
            Init();
            string srcBallName = BallForBundle(bundleName);
            if (srcBallName != null)
            {
                
                var l = new List<string>(ballsDict[srcBallName].AssetBundles);
                l.Remove(bundleName);
                ballsDict[srcBallName].AssetBundles = l.ToArray();
            }

            // A null ballName only removes the bundle; for example, adding "b" to ["a","c"] gives
            // ["a","b","c"].
            if (ballName != null)
            {
                var l = new List<string>(ballsDict[ballName].AssetBundles);
                l.Add(bundleName);
                l.Sort();
                ballsDict[ballName].AssetBundles = l.ToArray();
            }
        }

        public string BallForBundle(string bundle)
        {
            string resultBall = null;
            foreach (var ball in Balls)
            {
                if (ball.ContainsBundle(bundle))
                {
                    if (resultBall == null)
                    {
                        resultBall = ball.Name;
                    }
                    else
                    {
                        throw new Exception(string.Format("Bundle {0} is in multiple balls. This is not allowed. First ball is {1} and second is {2}", bundle, ball.Name, resultBall));
                    }
                }
            }
            return resultBall;
        }
    }
}
