/*
 * Shows a bonus bar tinted for an ally or an enemy. SetupAlly or SetupEnemy sets the background
 * and fill colors, and SetActiveBonuses sets how much of the fill image is shown.
 */
using UnityEngine;
using UISystem;
using UnityEngine.UI;


public class GUIRoshanView : View
{
    [SerializeField]
    private Image _backGround;
    [SerializeField]
    private Image _fill;

    /// <summary>
    /// Each component is given in the 0 to 255 range and divided by 255 to get Unity's 0 to 1
    /// range, so an alpha of 129 becomes about 0.51.
    /// </summary>
    private readonly Color _allyBackColor = new Color(0f, 63f, 148f, 129f) / 255; ///< #003F94
    private readonly Color _allyFillColor = new Color(59f, 140f, 246f, 255f) / 255; ///< #3B8CF6

    private readonly Color _enemyBackColor = new Color(131f, 20f, 20f, 129f) / 255; ///< #831414
    private readonly Color _enemyFillColor = new Color(202f, 51f, 58f, 255f) / 255; ///< #CA333A

    private const float BONUS_FILL_0 = 0.000f;
    private const float BONUS_FILL_1 = 0.335f;
    private const float BONUS_FILL_2 = 0.655f;
    private const float BONUS_FILL_3 = 1.000f;

    public void SetupAlly()
    {
        _backGround.color = _allyBackColor;
        _fill.color = _allyFillColor;
    }

    public void SetupEnemy()
    {
        _backGround.color = _enemyBackColor;
        _fill.color = _enemyFillColor;
    }

    public void SetActiveBonuses(int bonus)
    {
        // Counts 0 to 3 map to fill amounts of 0, 0.335, 0.655 and 1. Any other value is logged,
        // and the fill stays as it was.
        switch (bonus)
        {
            case 0: _fill.fillAmount = BONUS_FILL_0; break;
            case 1: _fill.fillAmount = BONUS_FILL_1; break;
            case 2: _fill.fillAmount = BONUS_FILL_2; break;
            case 3: _fill.fillAmount = BONUS_FILL_3; break;
            default:
                Log.e("Wrong Roshan count " + bonus);
                break;
        }
    }
}
