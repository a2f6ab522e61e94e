/*
 * Plays a sprite-sheet flipbook on this renderer's material. Play shows the renderer and records
 * the start time, Update passes elapsed time through FramesCurve to get a cell index, and SetFrame
 * points the texture scale and offset at that cell. The renderer is hidden once TimeToLive passes,
 * and Start must have run before Play.
 */
using UnityEngine;

namespace WELDAZO.FantasySlots.FX
{
  public class AnimatedSequence : MonoBehaviour
  {
    public int Collumns = 4;
    public int Rows = 4;
    public float TimeToLive = 1f;
    public AnimationCurve FramesCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    private float _startTime;
    private bool _isPlaying;
    private Renderer _renderer;
    private Material _material;

    public void Start()
    {
      _renderer = GetComponent<Renderer>();
      _material = _renderer.material;
      _renderer.enabled = false;
    }

    public void Update()
    {
      if (!_isPlaying)
      {
        return;
      }

      var time = Time.time - _startTime;

      if (time > TimeToLive)
      {
        _renderer.enabled = false;
      }
      else
      {
        var progress = time/TimeToLive;
        // FramesCurve returns a frame number, not a 0 to 1 value, so the default curve gives frame
        // 0 until progress reaches 1.
        var frame = Mathf.FloorToInt(FramesCurve.Evaluate(progress));
        var maxFrames = Rows*Collumns;
        SetFrame(Mathf.Min(maxFrames - 1, frame));
      }
    }

    private void SetFrame(int frame)
    {
      var scale = new Vector2(1f / Collumns, 1f / Rows);

      var col = frame % Collumns;
      var row = frame / Collumns;
      
      var u = col * scale.x;
      // Rows count from the top of the sheet: with 4 rows, row 0 gives v = 0.75.
      var v = 1 - scale.y - row * scale.y;

      var offset = new Vector2(u, v);
      
      _material.SetTextureScale("_MainTex", scale);
      _material.SetTextureOffset("_MainTex", offset);
    }

    public void Play()
    {
      _isPlaying = true;
      _startTime = Time.time;
      _renderer.enabled = true;
    }

    public void Stop()
    {
      _isPlaying = false;
      _renderer.enabled = false;
    }
  }
}
