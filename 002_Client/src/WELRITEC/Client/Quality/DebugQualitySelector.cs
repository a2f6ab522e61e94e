using UnityEngine;
using UnityEngine.SceneManagement;

namespace WELRITEC.Client.Quality
{
    /// <summary>
    /// On-screen buttons for switching the quality level at runtime.
    /// </summary>
    public class DebugQualitySelector : MonoBehaviour

    {
        void OnGUI()
        {
            GUILayout.BeginVertical();
            GUILayout.Label(QualityManagerSource.Instance.Quality.ToString());
            DrawButton(LevelOfQuality.Low);
            DrawButton(LevelOfQuality.Medium);
            DrawButton(LevelOfQuality.High);
            GUILayout.EndVertical();
        }
        void DrawButton(LevelOfQuality level)
        {
            // Reloads the active scene so that objects reading the quality level at load time pick
            // up the new level.
            if (GUILayout.Button(level.ToString()))
            {
                QualityManagerSource.Instance.Quality = level;
                // load the same scene
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
        }
    }
}
