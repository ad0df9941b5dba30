/*
 * Serializable holder for one localized string field, m_, with no accessors.
 */
using System;
using ELLEDEX.Loca;
using UnityEngine;

namespace ELLEDEX.UI.Ingame
{
    [Serializable]
    public class CollectionSubCategorySmartTooltipData
    {
        [SerializeField] private CustomLocalizedString m_ = default;
    }
}
