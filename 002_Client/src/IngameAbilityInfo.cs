/*
 * Plain value bundle of an ability's icon sprite, name and description.
 */
using UnityEngine;

public struct IngameAbilityInfo
{
    public Sprite icon;
    public string name;
    public string description;
}
