using UnityEngine;

/// <summary>
/// Для создания анимации смерти/убийства юнитов
/// Цепочка инициализации DeathProgress:
/// - OnEnable() заполняет дефолтные поля и инициализирует FX
/// - Death() передает данные в материал и запускает FX
/// - FX проигрывается
/// - DeathEnd() останавливает прогресс смерти и останавливает FX
/// - OnDisable() восстанавливает оригинальный материал, чтобы можно было проиграть анимацию смерти снова
/// </summary>
[RequireComponent(typeof(CharBehavior_PlayFX_Runtime))]
public class DeathProgress : AnimationEventListenerComponent
{
  /// <summary>
  /// Продолжительность анимации смерти.
  /// При окончании смерти прогресс принудительно выставляется в это значение
  /// </summary>
  [SerializeField] public float duration = 1f;

  /// <summary>
  /// Материал, которым будем исчезать
  /// </summary>
  [SerializeField] public Material deathMaterial;
  /// <summary>
  /// Айдекс в слоте материалов, в который нужно внедрить анимацию смерти
  /// </summary>
  [SerializeField] public int materialIndex;
  /// <summary>
  /// Кривая прогресса смерти, применяемая к материалу
  /// </summary>
  [SerializeField] public AnimationCurve eraseAnimation;
  /// <summary>
  /// Эффект смерти
  /// </summary>
  [SerializeField] public GameObject deathFX;

  /// <summary>
  /// Эффект смерти привязывается к имени
  /// </summary>
  [SerializeField] public Shared.Constants.AnchorType deathFXAnchorName = Shared.Constants.AnchorType.Top;
  /// <summary>
  /// После какого времени существования, эффект смерти все же будет убит
  /// </summary>
  [SerializeField] public float deathFXLifetime = 1f;
  /// <summary>
  /// После какого времени начинает проигрываться эффект смерти
  /// </summary>
  [SerializeField] public float deathFXStartDelay = 0;
  
  /// <summary>
  /// Filled from GetComponent in OnEnable when left empty; Death and DeathEnd call it without a
  /// null check.
  /// </summary>
  [SerializeField] private CharBehavior_PlayFX_Runtime fx;

  /// <summary>
  /// Меш, на котором будем проигрывать анимацию
  /// </summary>
  [SerializeField] private SkinnedMeshRenderer bodyMesh;
  /// <summary>
  /// Дополнительные меши
  /// </summary>
  [SerializeField] private MeshRenderer[] otherBodyMeshes;

  /// <summary>
  /// Material-инстанс оригинального материала
  /// </summary>
  private Material oldMaterialInstance;
  /// <summary>
  /// Материал смерти
  /// </summary>
  private Material deathMaterialInstance;

  /// <summary>
  /// Текущий прогресс смерти
  /// </summary>
  private float progress;

  /// <summary>
  /// Если юнит жив
  /// </summary>
  private bool isAlive;

  /// <summary>
  /// Компонент Billboard у объекта (для смерти в перспективе)
  /// </summary>
  [SerializeField] private Billboard billboard;

  /// <summary>
  /// Кривая, в соответстии с которой меняется цвет-гэдет материала смерти
  /// </summary>
  [SerializeField] public Gradient colorCurve;

  /// <summary>
  /// Инициализация начальный материалов
  /// </summary>
  private void OnEnable()
  {

    // Without a body mesh nothing is initialised, so later calls that touch bodyMesh will fail.
    if (bodyMesh == null)
    {
      Log.e("DeathProgress doesn't have bodyMesh at gameObject {0}. Severe error!", gameObject.name);
      return;
    }
    
    //Запоминаем оригинальный материал данного объекта
    if (oldMaterialInstance == null)
    {
      // Renderer.materials returns instanced copies, so this keeps a per-object copy that
      // OnDestroy must destroy.
      var materials = bodyMesh.materials;
      // Only captured once, so re-enabling after a death restores the first recorded material
      // rather than the death material.
      oldMaterialInstance = materials[materialIndex];
    }

    //стартовые значения
    progress = 0;
    isAlive = true;

    // The death instance survives disable and enable, so its erase value is reset here for a clean
    // restart.
    if (deathMaterialInstance != null)
    {
      deathMaterialInstance.SetFloat("_EraseProgress", 0);
    }

    if (fx == null)
    {
      fx = GetComponent<CharBehavior_PlayFX_Runtime>();
    }
    if (deathFX != null)
    {
      // Init runs on every enable, so the effect is prepared again each time the unit is reused.
      fx.Init(gameObject, deathFXAnchorName, deathFX, deathFXLifetime, deathFXStartDelay);
    }
  }

  /// <summary>
  /// Restoring here lets a pooled or re-enabled unit play its death again from the alive look.
  /// </summary>
  private void OnDisable()
  {
    SetAliveMaterial();
  }

  /// <summary>
  /// Прогресс
  /// </summary>
  private void Update()
  {
    if (isAlive)
    {
      return;
    }
    // Progress stops one frame past duration; DeathEnd sets it to duration, so at most one more
    // material update follows.
    if (progress > duration)
    {
      return;
    }
    //Увеличиваем текущий прогресс на дельту
    progress += Time.deltaTime;

    //Обновляем материал смерти
    UpdateDeathMaterialProgress(progress);
      
  }

  private void OnDestroy()
  {
    if (oldMaterialInstance != null)
    {
      // These are material instances owned by this component, so they are destroyed with it to
      // avoid leaks.
      Destroy(oldMaterialInstance);
    }
    if (deathMaterialInstance != null)
    {
      Destroy(deathMaterialInstance);
    }
  }

  /// <summary>
  /// Устанавливаем материал смерти на объекте в точку материалов
  /// </summary>
  private void SetDeathMaterial()
  {
    Material[] materials = bodyMesh.materials;

    // On the first death the shared asset is assigned; assigning through materials makes the
    // renderer create its own instance, which is picked up later.
    materials[materialIndex] = deathMaterialInstance != null ? deathMaterialInstance : deathMaterial;
    bodyMesh.materials = materials;
    
    if (otherBodyMeshes != null)
    {
      foreach (var meshRenderer in otherBodyMeshes)
      {
        // Extra meshes receive the whole material array of the body mesh, so their slot layout
        // must match it.
        meshRenderer.materials = materials;
      }
    }

    //На смерти включаем billboard
    if (billboard != null)
    {
      billboard.enabled = true;
    }

  }
  
  private void UpdateDeathMaterialProgress(float currentProgress)
  {
    if (deathMaterialInstance == null)
    {
      // Taken after SetDeathMaterial, so this is the renderer's instance of the death material and
      // not the shared asset.
      deathMaterialInstance = bodyMesh.materials[materialIndex];
    }
    //Нормализуем текущий прогресс смерти
    float normalizedProgress = Mathf.Clamp01(currentProgress / duration);
    //Вычисляем текущий прогресс стирания
    float curProgress = eraseAnimation.Evaluate(normalizedProgress);
    //Записываем прогресс стирания в материал
    deathMaterialInstance.SetFloat("_EraseProgress", curProgress);
    //Записываем текущий цвет свечения в матерал
    deathMaterialInstance.SetColor("_Color", colorCurve.Evaluate(normalizedProgress));
  }

  /// <summary>
  /// Восстанавливаем оригинальный объект на модели
  /// </summary>
  private void SetAliveMaterial()
  {
    Material[] materials = bodyMesh.materials;

    // Writes back the instance captured in OnEnable; if OnEnable returned early this is null and
    // bodyMesh is null too.
    materials[materialIndex] = oldMaterialInstance;
    bodyMesh.materials = materials;
    if (otherBodyMeshes != null)
    {
      foreach (var meshRenderer in otherBodyMeshes)
      {
        meshRenderer.materials = materials;
      }
    }

    //Возвращаем billboard назад
    if (billboard != null)
    {
      billboard.enabled = false;
    }
  }
  
  /// <summary>
  /// Обновить смерть
  /// </summary>
  /// <param name="afterEventOfset">Задержка после ивента</param>
  [ContextMenu("Death")]
  private void Death(float afterEventOfset)
  {
    isAlive = false;
    SetDeathMaterial();

    // The animation event may fire late, so the dissolve starts already advanced by that offset.
    progress = afterEventOfset;
    UpdateDeathMaterialProgress(afterEventOfset);
    // The effect plays immediately; any delay comes from deathFXStartDelay passed to Init.
    fx.Play();
  }

  /// <summary>
  /// Завершить смерть
  /// </summary>
  public void DeathEnd()
  {
    //Ставим максимально завершенный прогресс
    progress = duration;
    // Progress equal to duration still passes the check in Update once, so the final frame of the
    // curve is applied.
    fx.Stop();
  }

  /// <summary>
  /// Воскресает материал
  /// </summary>
  [ContextMenu("Revive")]
  public void Revive()
  {
    isAlive = true;
    SetAliveMaterial();
  }

  /// <summary>
  /// Эвент включения аниматора
  /// </summary>
  /// <param name="name"></param>
  /// <param name="afterEventOfset"></param>
  public override void ShowEvent(string name, float afterEventOfset)
  {
    // Checks are independent, so only exact, case-sensitive names react and any others are
    // ignored.
    if (name == "Death")
    {
      Death(afterEventOfset);
    }
    if (name == "Revive")
    {
      Revive();
    }
  }

  /// <summary>
  /// Эвент выключения аниматора
  /// </summary>
  /// <param name="name"></param>
  /// <param name="beforeEventOfset"></param>
  public override void HideEvent(string name, float beforeEventOfset)
  {
    if (name == "Death")
    {
      DeathEnd();
    }
  }
}
