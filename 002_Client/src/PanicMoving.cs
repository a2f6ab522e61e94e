using UnityEngine;

/// <summary>
/// На панике юнитов они будут пробегать немного туда-сюда
/// </summary>
public class PanicMoving : MonoBehaviour 
{
  private float counter;
  /// <summary>
  /// Относительно какой позиции будут прыгать
  /// </summary>
  private Vector3 startPosition;

  /// <summary>
  /// Амплитуда перемещения в 3D пространстве
  /// </summary>
  [SerializeField] public Vector3 offsetMove = Vector3.zero;

  /// <summary>
  /// Сколько юнит будет стоять неподвижно в одной
  /// позиции между прыжками. Это определяет скорость
  /// прыжков
  /// </summary>
  [SerializeField] public float stayTime = 1;

  private void Start()
  {
    // The first jump happens one stayTime after Start.
    counter = stayTime;
    // Captured once, so jumps stay around the spawn position even if a parent moves the unit.
    startPosition = transform.localPosition;
  }

  private void Update()
	{
    counter -= Time.deltaTime;
    if (counter < 0)
    {
      counter = stayTime;
      // Each axis takes a random value in -1 to 1 scaled by offsetMove, so with an offset of 0.2 x
      // ranges from -0.2 to 0.2.
      transform.localPosition = Vector3.Scale( new Vector3( ( Random.value-0.5f)*2f, (Random.value - 0.5f) * 2f, ( Random.value - 0.5f) * 2f  ), offsetMove);             
      transform.localPosition += startPosition;
    }		
	}
}
