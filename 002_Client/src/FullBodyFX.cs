using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Покрасить юнита в цвет.
/// Никакие его компоненты не отключаются
/// </summary>
public class FullBodyFX : MonoBehaviour
{
  /// <summary>
  /// Продолжительность эффекта
  /// </summary>
  [SerializeField] public float lifetime = 1;

  /// <summary>
  /// Меш, на котором будет работать FX
  /// </summary>
  [SerializeField] public Renderer bodyMesh;

	/// <summary>
  /// Материал для покраски
  /// </summary>
  [SerializeField] public Material fullbodyFXMaterial;
  /// <summary>
  /// Множественный цвет, описание кривой цвета
  /// </summary>
  [SerializeField] public Gradient colorCurve1;
  /// <summary>
  /// Цвет накладываемой текстуры, описание кривой цвета
  /// </summary>
  [SerializeField] public Gradient colorCurve2;
  /// <summary>
  /// Множитель множественного цвета
  /// </summary>
  [SerializeField] public float colorMul1 = 1;
  /// <summary>
  /// Множитель цвета накладываемой текстуры
  /// </summary>
  [SerializeField] public float colorMul2 = 1;
  /// <summary>
  /// Множитель смещения текстуры по U 
  /// </summary>
  [SerializeField] public AnimationCurve U1SpeedAnimation = AnimationCurve.Linear(0,0,1,0);
  /// <summary>
  /// Множитель смещения текстуры по V 
  /// </summary>
  [SerializeField] public AnimationCurve V1SpeedAnimation = AnimationCurve.Linear(0, 0, 1, 0);
  /// <summary>
  /// Множитель смещения текстуры по U 
  /// </summary>
  [SerializeField] public AnimationCurve U2SpeedAnimation = AnimationCurve.Linear(0, 0, 1, 0);
  /// <summary>
  /// Множитель смещения текстуры по V 
  /// </summary>
  [SerializeField] public AnimationCurve V2SpeedAnimation = AnimationCurve.Linear(0, 0, 1, 0);

	/// <summary>
	/// Counts down from lifetime toward 0; the effect stops on the first Update where it is not
	/// positive.
	/// </summary>
	private float elapsedTime;
	private bool startFullbodyFXAnimation;
	private Material[] materials;
	private Material fullbodyFXMaterial_Instance;
  /// <summary>
  /// Время начала работы FX
  /// </summary>
  private float startTime;

	/// <summary>
	/// Nothing in this class calls it, so it must be triggered from elsewhere; calling it twice
	/// overwrites the saved original array with one that already has the overlay.
	/// </summary>
	private void StartFullBodyFX(){
		startFullbodyFXAnimation = true;
    elapsedTime = lifetime;

		// The original array is kept so that StopFullBodyFX can remove the appended overlay slot
		// by assigning it back.
		materials = bodyMesh.materials;
    var materialsList = new List<Material>(materials);
		// A fresh instance is made on each start and destroyed when the effect stops.
		fullbodyFXMaterial_Instance = new Material(fullbodyFXMaterial);
    // Appending an extra material makes the renderer draw the last submesh again with the overlay.
    materialsList.Add(fullbodyFXMaterial_Instance);
		bodyMesh.materials = materialsList.ToArray();

    //Устанавливаем начальные параметры эффекта		
    SetMaterialParam();
    //Устанавливаем стартовое время
    startTime = Time.time;
	}
	
  /// <summary>
  /// Апдейт эффекта
  /// </summary>
	private void Update(){
		if(!startFullbodyFXAnimation){
			return;
		}
                
		if (elapsedTime <= 0){
			StopFullBodyFX();
			return;
    }

    //Устанавливаем параметры эффекта в материал
    SetMaterialParam();
    // Computed after SetMaterialParam, so the material reflects the previous frame's time.
    elapsedTime = lifetime - (Time.time - startTime);
	}

	private void StopFullBodyFX(){
		startFullbodyFXAnimation = false;
		elapsedTime = 0;
		bodyMesh.materials = materials;
		Destroy(fullbodyFXMaterial_Instance);
		fullbodyFXMaterial_Instance = null;
	}

  private void SetMaterialParam() 
  {
    // Envelope goes 0 to 1 over the lifetime; for example, lifetime 2 and elapsedTime 0.5 give
    // 0.75. A lifetime of 0 divides by zero.
    float curEnvelop = (lifetime - elapsedTime) / lifetime;
    fullbodyFXMaterial_Instance.SetColor("_Color", colorCurve1.Evaluate(curEnvelop));	    
    fullbodyFXMaterial_Instance.SetColor("_Color2", colorCurve2.Evaluate(curEnvelop));
    fullbodyFXMaterial_Instance.SetFloat("_ColorMul", colorMul1);
    fullbodyFXMaterial_Instance.SetFloat("_ColorMul2", colorMul2);    
    fullbodyFXMaterial_Instance.SetColor("_Color", colorCurve1.Evaluate(curEnvelop));
    fullbodyFXMaterial_Instance.SetColor("_Color2", colorCurve2.Evaluate(curEnvelop));
		// Tiling is fixed at 1 by 1; the curves drive only the texture offset, so the curve values
		// are offsets and not speeds.
		Vector4 animation = new Vector4(1, 1, U1SpeedAnimation.Evaluate(curEnvelop), V1SpeedAnimation.Evaluate(curEnvelop));
    fullbodyFXMaterial_Instance.SetVector("_MainTex_ST", animation);
  }
}
