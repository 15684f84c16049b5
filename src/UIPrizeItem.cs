/*
 * Shows one prize's amount and an icon chosen by its lower-cased type, for example sp_prize_money.
 * IsCurrency is true only for money and diamonds. Collect marks the item as collected, plays a
 * sound named after the type and returns the fixed half-second duration.
 */
using DraviZa;
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>One prize of a prize list.</summary>
public class UIPrizeItem : MonoBehaviour
{
    const float CollectDuration = 0.5f;

    [SerializeField] Text tfAmount;
    [SerializeField] Image icon;

    golf.user_info_update product;

    public bool Collected { get; private set; }

    public void Setup(golf.user_info_update product)
    {
        this.product = product;
        tfAmount.text = product.delta_amount.FormatGroupSeparator();
        icon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_prize_" + product.type.ToString().ToLower());
    }

    /// <summary>
    /// Setup must run first, because product is null until then.
    /// </summary>
    public bool IsCurrency()
    {
        return product.type == golf.user_info_update.type_enum.MONEY || product.type == golf.user_info_update.type_enum.DIAMOND;
    }

    /// <summary>Plays the collect and returns how long it takes.</summary>
    public float Collect()
    {
        Collected = true;
        GameAudioManager.Instance.PlaySound("collect_" + product.type.ToString().ToLower(), 1f);
        return CollectDuration;
    }
}
