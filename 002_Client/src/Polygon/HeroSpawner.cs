using System.Collections.Generic;
using UnityEngine;
using Visual;
using Utils;
using Client;
using Shared;

namespace Polygon
{
    /// <summary>
    /// Lays out every hero twice, with game skins in one row and lobby skins in the other, and
    /// cycles their animations from the keyboard.
    /// </summary>
    public class HeroSpawner : MonoBehaviour
    {
        public float GameLobbyDistance = 5.0f;
        public float SkinsDistance = 5.0f;

        List<string> gameAnimationKeys;
        List<AnimationController> gameControllers;
        List<string> lobbyAnimationKeys;
        List<AnimationController> lobbyControllers;

        bool wasPressed = false;

        int currentGameKeyId;
        int currentLobbyKeyId;

        /// <summary>
        /// Returns null when the skin lacks an Animator or an AnimationDataStorage. SwitchState
        /// skips those nulls.
        /// </summary>
        static AnimationController GetAnimationController(GameObject skin, string prefabPath)
        {
            AnimationController animationController = null;
            Animator animator = skin.GetComponent<Animator>();
            AnimationDataStorage animationDataStorage = skin.GetComponent<AnimationDataStorage>();
            if (animator != null && animationDataStorage != null)
            {
                animationController = new AnimationController(prefabPath, animator, animationDataStorage, AnimationKey.Idle.ToString(), null, null);
            }

            return animationController;
        }

        void Start()
        {
            AnimationPolygonObjectsStorage heroData = Polygon.Utils.FindMonoBehavior<AnimationPolygonObjectsStorage>("HeroSpawner.Start: cant find HeroData.");
            if (heroData == null || heroData.HeroesPrefabs == null)
            {
                Log.e("Bad hero data.");
                return;
            }

            gameAnimationKeys = new List<string>(){
                    AnimationKey.Idle.ToString(),
                    AnimationKey.Run.ToString(),
                    AnimationKey.Win.ToString(),
                    AnimationKey.Defeat.ToString(),
                    AnimationKey.Stun.ToString(),
                    AnimationKey.Death.ToString(),
                    AnimationKey.Revive.ToString(),
                };
            gameControllers = new List<AnimationController>();

            lobbyAnimationKeys = new List<string>(){
                    "Idle",
                    "Taunt",
                    "Win",
                };
            lobbyControllers = new List<AnimationController>();

            // The rows are placed GameLobbyDistance apart, centred on the spawner. With 5, game
            // skins sit at z -2.5 and lobby skins at z 2.5.
            float gameZ = GameLobbyDistance / -2.0f;
            float lobbyZ = GameLobbyDistance / 2.0f;

            var count = heroData.HeroesPrefabs.Count;
            for (int i = 0; i < count; i++)
            {
                var skin = heroData.HeroesPrefabs[i];

                // The row is centred on x. With count 4 and a spacing of 5, the heroes sit at x
                // -10, -5, 0 and 5.
                float x = ((float)i - ((float)count / 2)) * SkinsDistance;

                GameObject gameGameObject = Instantiate(skin.NormalPrefab);
                gameGameObject.transform.parent = transform;
                gameGameObject.transform.localPosition = new Vector3(x, 0.0f, gameZ);

                gameControllers.Add(GetAnimationController(gameGameObject, skin.GamePath));

                // A hero whose lobby prefab is the game prefab gets no second instance and no
                // lobby controller.
                if (skin.LobbyPrefab == skin.NormalPrefab)
                    continue;

                GameObject lobbyGameObject = Instantiate(skin.LobbyPrefab);
                lobbyGameObject.transform.parent = transform;
                lobbyGameObject.transform.localPosition = new Vector3(x, 0.0f, lobbyZ);

                lobbyControllers.Add(GetAnimationController(lobbyGameObject, skin.LobbyPath));

                Collider[] gameColliders = gameGameObject.GetComponents<Collider>();
                if (gameColliders.Length == 0)
                {
                    Log.e("No collider for " + skin.GamePath);
                    continue;
                }

                Collider[] lobbyColliders = lobbyGameObject.GetComponents<Collider>();
                if (lobbyColliders.Length != 0)
                    continue;

                // Copies the first game collider onto the lobby instance, only when the lobby
                // instance has no collider of its own.
                Collider gameCollider = gameGameObject.GetComponent<Collider>();
                System.Type type = gameCollider.GetType();
                Component lobbyCollider = lobbyGameObject.AddComponent(type);
                GameObjectUtils.CopyComponentValues(lobbyCollider, gameCollider);
                continue;
            }
        }

        /// <summary>
        /// Advances to the next key and wraps to 0 at the end. The first press plays index 1, since
        /// the ids start at 0.
        /// </summary>
        void SwitchState(ref int currentKeyId, List<string> animationKeys, List<AnimationController> controllers)
        {
            currentKeyId++;

            if (currentKeyId >= animationKeys.Count)
            {
                currentKeyId = 0;
            }

            string key = animationKeys[currentKeyId];
            Log.i(key);

            foreach ( var c  in controllers )
            {
                if (c != null)
                {
                    c.PlayAnimationByKey(key, 1f, Shared.Time.Zero, Shared.Time.Zero);
                }
            }
        }

        void Update()
        {
            // wasPressed debounces input so that one press triggers at most one switch.
            if (!Input.anyKeyDown)
            {
                wasPressed = false;
                return;
            }

            if (wasPressed)
            {
                return;
            }
            wasPressed = true;

            // Space cycles the game row and Return cycles the lobby row. Space wins when both are
            // held.
            if (Input.GetKey(KeyCode.Space))
            {
                SwitchState(ref currentGameKeyId, gameAnimationKeys, gameControllers);
            }
            else if (Input.GetKey(KeyCode.Return))
            {
                SwitchState(ref currentLobbyKeyId, lobbyAnimationKeys, lobbyControllers);
            }
        }
    }
}
