using UnityEngine;

namespace Client.Control
{
    /// <summary>
    /// Provides highlight.
    /// <see cref="IPlayerControlHandler"/>
    /// </summary>
    public interface IHighlightHolder
    {
        /// <summary>
        /// Spawns a new instance of highlight and returns it.
        /// </summary>
        GameObject SpawnHighlight();

        /// <summary>
        /// Despawns the specified instance.
        /// </summary>
        /// <param name="highlight"> instance spawned by <see cref="SpawnHighlight"/> method or null.  </param>
        void DespawnHighlight(GameObject highlight);
    }
}
