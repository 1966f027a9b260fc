/*
 * Holds the cards placed on one foundation and its scene transform, and reports which card value
 * that foundation expects next.
 */
using CardGameFramework;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class CardFoundation
{
    public List<CardBehaviour> CardsOnFoundation;
    public Transform FoundationTransform;

    public CardFoundation(CardType type, Transform holder)
    {
        FoundationTransform = holder;
        CardsOnFoundation = new List<CardBehaviour>(); 
    }

    public int NextValidCardOnFoundation()
    {
        if(CardsOnFoundation == null)
        {
            return -1;
        }
            
        // Count plus one means an empty foundation expects 1, and one holding three cards expects
        // 4.
        return CardsOnFoundation.Count + 1;
    }
}
