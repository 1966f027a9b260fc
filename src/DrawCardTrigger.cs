using UnityEngine;

/// <summary>
/// The stock's collider: a tap on it deals a row.
/// </summary>
public class DrawCardTrigger : MonoBehaviour
{
    public SpiderSolitaireLogic gameLogic;

    void OnMouseDown()
    {
        gameLogic.DrawCards();
    }
}
