/*
 * Fills CardsRoot with one copy of the card prefab per vip or premium card of a box, and gives
 * each copy the matching card sprite. Setup first destroys the copies it made before, so calling
 * it again replaces the cards rather than adding to them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A group of cards in a box's info: one card per premium or vip card that the box holds.</summary>
public class UIBoxCardsInfoItem : MonoBehaviour
{
    [SerializeField] Image CardPrefab;
    [SerializeField] RectTransform CardsRoot;

    readonly List<Image> cards = new List<Image>();

    void Awake()
    {
        // The prefab stays hidden as a template, and each copy is activated on its own.
        CardPrefab.gameObject.SetActive(false);
    }

    public void Setup(BoxConfig config, bool isVip)
    {
        DestroyCards();
        int count = isVip ? config.VipCards : config.PremiumCards;
        for (int i = 0; i < count; i++)
        {
            Image card = Instantiate(CardPrefab, CardsRoot, false);
            card.gameObject.SetActive(true);
            card.sprite = DALTETEC.Core.DatabaseHandler.GetDatabaseOfType<DraviZa.SpriteDatabase>().Get<Sprite>(isVip ? "sp_CardVip" : "sp_CardPremium");
            cards.Add(card);
        }
    }

    public void DestroyCards()
    {
        foreach (Image card in cards)
        {
            DestroyImmediate(card.gameObject);
        }
        cards.Clear();
    }
}
