/*
 * Places the Spider Solitaire table in world space: deck holders, foundation piles (TopPile), the
 * card-slot grid and its empty-slot markers, for portrait or landscape and for right- or
 * left-handed play. On enable it computes the layout for the current orientation, asks the game
 * logic to deal, and subscribes to orientation and handedness changes. An orientation change
 * recomputes the layout and moves every card to its new slot or back to the deck. Stacked cards
 * are detached first and reattached afterwards. Anchors and spacing come from inherited values
 * such as DeckHolderPosition, TopPilePosition, StartLayoutPosition, HorizontalSpace and
 * VerticalSpace.
 */
using CardGameFramework;
using System.Collections.Generic;
using UnityEngine;

public class SpiderSolitaireLayout : CardGameLayout
{
    public Transform[] TopPile;
    public Transform[] EmptySlotsUI;
    public Transform[] DeckHolders;
    /// <summary>
    /// Slot indices passed to the game logic for the first deal; GenerateSlots refills this list
    /// with 0 to 719 in row order.
    /// </summary>
    public List<int> InitCardSlot = new List<int>();

    /// <summary>
    /// Multiplier on the card spacing between foundation piles in portrait.
    /// </summary>
    public float offsetHorizontalForPiles = 1.05f;

    public Vector2 Tablet_LandScape_LeftHand_DeckHolder_Pos;
    public Vector2 Tablet_LandScape_LeftHand_TopPile_Pos;
    public Vector2 Tablet_LandScape_LeftHand_Start_Pos;

    public float Phone_Offset_Vertical_For_Foundation = 0.5f;
    public float Tablet_Offset_Vertical_For_Foundation = 0.44f;

    public float Offset_Vertical_For_Decks = 0.2f;
    public float Offset_Horizontal_For_Decks = 0.2f;

    /// <summary>
    /// World-space x shift added to the grid start in left-handed landscape on phones.
    /// </summary>
    public float adjustForLeftHandLayout = 0;

    private Vector3 GetWorldPosition(Vector2 pos)
    {
        // Viewport coordinates from 0 to 1 are placed offsetOnCameraFarClipPlane units in front of
        // the far clip plane, then converted to world space.
        float dist = Camera.main.farClipPlane - offsetOnCameraFarClipPlane;
        return Camera.main.ViewportToWorldPoint(new Vector3(pos.x, pos.y, dist));
    }

    private void OnEnable()
    {
        // The layout runs before StartDealCardLogic, so CardSlots is already filled when dealing
        // begins.
        CardSlots = new List<Vector3>();

        // Every orientation other than LandscapeLeft, including LandscapeRight, gets the portrait
        // layout here.
        if (OrientationController.CurrentScreenOrientation == ScreenOrientation.LandscapeLeft)
            CalculateLandscapeLayout();
        else
            CalculatePortraitLayout();

        StartDealCardLogic();
        GameSettings.OnRightHandSettingChange += GameSettings_OnRightHandSettingChange;
        OrientationController.OnChangeOrientation += OrientationController_OnChangeOrientation;
    }

    private void OnDisable()
    {
        GameSettings.OnRightHandSettingChange -= GameSettings_OnRightHandSettingChange;
        OrientationController.OnChangeOrientation -= OrientationController_OnChangeOrientation;
    }



    /// <summary>
    /// Vertical gap between foundation piles in landscape, chosen by device class.
    /// </summary>
    public float offsetVerticalForPiles
    {
        get
        {
            return IsTablet ? Tablet_Offset_Vertical_For_Foundation : Phone_Offset_Vertical_For_Foundation;
        }
    }


    /// <summary>
    /// rightHand signs and scales the horizontal direction: 1 lays the piles out from the start
    /// toward +x, and -1 mirrors them toward -x.
    /// </summary>
    protected void AdjustFoundationsPosition(Vector3 startFoundationPos, float rightHand = 1)
    {
        int count = 0;
        if (OrientationController.CurrentScreenOrientation == ScreenOrientation.Portrait)
        {
            foreach (Transform tsf in TopPile)
            {
                // Example: with a card spacing of 1.2, an offset of 1.05 and rightHand -1, pile 2
                // sits 2.52 units to the left of the start.
                tsf.position = startFoundationPos + rightHand * new Vector3(GetHorizontalSpaceBetweenEachCard() * offsetHorizontalForPiles * count, 0, 0);
                count++;
            }
        }
        else
        {
            // In landscape, rightHand scales the start x about the world origin rather than the
            // spacing; the piles then stack downward by offsetVerticalForPiles.
            Vector3 newStartFoundation = new Vector3(rightHand * startFoundationPos.x, startFoundationPos.y, startFoundationPos.z);

            foreach (Transform tsf in TopPile)
            {
                tsf.position = newStartFoundation - new Vector3(0, offsetVerticalForPiles * count, 0);
                count++;
            }
        }
    }

    /// <summary>
    /// Follows the same scheme as AdjustFoundationsPosition but uses the deck spacing fields. In
    /// portrait the holders sit close together: a spacing of 1.2 times 0.2 places them 0.24 units
    /// apart.
    /// </summary>
    protected void AdjustDeckholderPosition(Vector3 startHolderPos, float rightHand = 1)
    {
        int count = 0;

        if (OrientationController.CurrentScreenOrientation == ScreenOrientation.Portrait)
        { 
            foreach (Transform tsf in DeckHolders)
            {
                tsf.position = startHolderPos + rightHand * new Vector3(GetHorizontalSpaceBetweenEachCard() * Offset_Horizontal_For_Decks * count, 0, 0);
                count++;
            }
        }
        else
        {
            Vector3 newStartHolder = new Vector3(rightHand * startHolderPos.x, startHolderPos.y, startHolderPos.z);

            foreach (Transform tsf in DeckHolders)
            {
                tsf.position = newStartHolder - new Vector3(0, Offset_Vertical_For_Decks * count, 0);
                count++;
            }
        }
    }

    /// <summary>
    /// Left-handed portrait swaps the two anchors: the deck holders go to the foundation anchor,
    /// and the foundations extend leftward from just right of the deck anchor.
    /// </summary>
    protected override void CalculatePortraitLayout()
    {
        if (GameSettings.RightHandLayout)
        {
            AdjustDeckholderPosition(DeckHolderPosition, 1);
            AdjustFoundationsPosition(TopPilePosition, 1);
        }
        else
        {
            AdjustDeckholderPosition(TopPilePosition, 1);
            AdjustFoundationsPosition(DeckHolderPosition + new Vector3(Offset_Horizontal_For_Decks,0, 0), -1);
        }
        GenerateSlots(StartLayoutPosition, HorizontalSpace, VerticalSpace);
        ScaleCardHolders();
    }

    /// <summary>
    /// Left-handed landscape on phones mirrors the right-handed anchors; tablets use configured
    /// viewport positions instead.
    /// </summary>
    protected override void CalculateLandscapeLayout()
    {
        Vector3 newStartLayout = Vector3.zero;
        if (GameSettings.RightHandLayout)
        {
            AdjustDeckholderPosition(DeckHolderPosition, 1);
            AdjustFoundationsPosition(TopPilePosition, 1);
            newStartLayout = StartLayoutPosition;
        }
        else
        {
            if(!IsTablet)
            {
                newStartLayout = StartLayoutPosition + new Vector3(adjustForLeftHandLayout, 0, 0);

                // Only an aspect of exactly 1.5 mirrors with factor -1. Any other aspect uses
                // -1.6, which also pushes the anchors outward, so a start x of 2 becomes -3.2.
                if (Camera.main.aspect == 1.5f)
                {
                    AdjustDeckholderPosition(DeckHolderPosition, -1);
                    AdjustFoundationsPosition(TopPilePosition, -1);
                }
                else
                {
                    AdjustDeckholderPosition(DeckHolderPosition, -1.6f);
                    AdjustFoundationsPosition(TopPilePosition, -1.6f);
                }
            }
            else
            {
                // rightHand stays 1 here, so the configured tablet positions are used exactly as
                // converted.
                AdjustDeckholderPosition(GetWorldPosition(Tablet_LandScape_LeftHand_DeckHolder_Pos), 1);
                AdjustFoundationsPosition(GetWorldPosition(Tablet_LandScape_LeftHand_TopPile_Pos), 1);
                newStartLayout = GetWorldPosition(Tablet_LandScape_LeftHand_Start_Pos);
            }

            
        }

        GenerateSlots(newStartLayout, HorizontalSpace, VerticalSpace);
        ScaleCardHolders();
    }

    /// <summary>
    /// Fills CardSlots with a grid 10 columns wide and 72 rows deep. The columns run from x = -5 to
    /// 4 around startPos. Each row is lower by verticalSpace and shifted by -offsetOnZ in z.
    /// </summary>
    void GenerateSlots(Vector3 startPos, float horizontalSpace, float verticalSpace)
    {
        int count = 0;

        if (CardSlots.Count > 0)
            CardSlots.Clear();

        if (InitCardSlot.Count > 0)
            InitCardSlot.Clear();

        // Slot index equals row * 10 + (x + 5); for example, row 2 with x = -3 gives slot 22.
        for (int row = 0; row < 72; row++)
        {
            for (int x = -5; x < 5; x++)
            {
                Vector3 pos = startPos + new Vector3(x * horizontalSpace, -row * verticalSpace, -row * offsetOnZ);
                CardSlots.Add(pos);
                InitCardSlot.Add(count);
                // Empty-slot markers go on the first NUM_CARD_COLUMNS slots, which all lie in row
                // 0 when that count is 10 or fewer.
                if (count < Constants.NUM_CARD_COLUMNS)
                {
                    EmptySlotsUI[count].position = pos;
                }
                count++;
            }
        }

    }

    /// <summary>
    /// Each holder gets the same uniform x/y scale and keeps its z scale, except the deck holders,
    /// which take their z scale from DeckHolder.
    /// </summary>
    void ScaleCardHolders()
    {
        CardHolder.localScale = new Vector3(CardScaleMultiply, CardScaleMultiply, CardHolder.localScale.z);

        foreach (Transform tsf in DeckHolders)
        {
            tsf.localScale = new Vector3(CardScaleMultiply, CardScaleMultiply, DeckHolder.localScale.z);
        }

        foreach(Transform tsf in TopPile)
        {
            tsf.localScale = new Vector3(CardScaleMultiply, CardScaleMultiply, tsf.localScale.z);
        }

        foreach(Transform tsf in EmptySlotsUI)
        {
            tsf.localScale = new Vector3(CardScaleMultiply, CardScaleMultiply, tsf.localScale.z);
        }
    }

    public override List<int> GetInitCardSlots()
    {
        return InitCardSlot;
    }

    protected override void StartDealCardLogic()
    {
        cardGameLogic.DealCards();
    }

    public override Transform GetTopPileTransform(int i = 0)
    {
        return TopPile[i];
    }

    public override Transform GetDeckHolderTransform(int i = 0)
    {
        return DeckHolders[i];
    }

    void OrientationController_OnChangeOrientation(ScreenOrientation orientation)
    {
        ChangeLayout(orientation);
    }

    /// <summary>
    /// Only LandscapeLeft and Portrait recompute the layout, but the cards below are repositioned
    /// for any orientation.
    /// </summary>
    void ChangeLayout(ScreenOrientation orientation)
    {
        if (orientation == ScreenOrientation.LandscapeLeft)
            CalculateLandscapeLayout();
        else if (orientation == ScreenOrientation.Portrait)
            CalculatePortraitLayout();

        // Stacked cards are detached first, so moving a parent card later in the loop cannot shift
        // a child that is already positioned.
        foreach (CardBehaviour cb in cardGameLogic.CardsOnTable)
        {
            if (cb.parentCard != null)
            {
                cb.transform.SetParent(CardHolder);
            }
        }

        foreach (CardBehaviour cb in cardGameLogic.CardsOnTable)
        {
            if (!cb.isDealt)
            {
                // Undealt cards gather at deck holder 4, each moved along z by its slot index
                // times offsetOnZ; slot 3, for example, sits 3 * offsetOnZ from the holder.
                cb.transform.position = DeckHolders[4].position - new Vector3(0, 0, (offsetOnZ * (cb.CardSlot * -1)));
            }
            else
            {
                // Dealt cards snap to their new slot at unit local scale, and any coroutine still
                // running on the card is stopped after the snap.
                cb.transform.position = cardGameLogic.GetSlotPosition(cb.CardSlot);
                cb.transform.localScale = Vector3.one;
                cb.StopAllCoroutines();
            }
        }

        // Stacked cards are reattached under the first child of their parent card, which restores
        // the hierarchy after positioning.
        foreach (CardBehaviour cb in cardGameLogic.CardsOnTable)
        {
            if (cb.parentCard != null)
            {
                cb.transform.SetParent(cb.parentCard.transform.GetChild(0));
            }
        }

        // This cast requires the game logic to be a SpiderSolitaireLogic; each available card's
        // slot is checked again after the move.
        SpiderSolitaireLogic spiderSolitaireLogic = (SpiderSolitaireLogic)cardGameLogic;
        foreach (CardBehaviour cb in spiderSolitaireLogic.AvailableCards)
        {
            spiderSolitaireLogic.CheckIfSlotOffScreen(cb.CardSlot);
        }
    }

    void GameSettings_OnRightHandSettingChange(bool rightHandOn)
    {
        // Landscape relayouts the grid too, so unparented dealt cards are moved to their new slots;
        // portrait only moves holders and foundations because the grid does not depend on
        // handedness.
        if(OrientationController.CurrentScreenOrientation == ScreenOrientation.LandscapeLeft)
        {
            CalculateLandscapeLayout();
            foreach (var item in cardGameLogic.CardsOnTable)
            {
                if(item.parentCard == null && item.isDealt)
                    item.transform.position = cardGameLogic.GetSlotPosition(item.CardSlot);
            }
        }
        else
        {
            if (rightHandOn)
            {
                AdjustDeckholderPosition(DeckHolderPosition, 1);
                AdjustFoundationsPosition(TopPilePosition, 1);
            }
            else
            {
                AdjustDeckholderPosition(TopPilePosition, 1);
                AdjustFoundationsPosition(DeckHolderPosition + new Vector3(Offset_Horizontal_For_Decks, 0, 0), -1);
            }
        }
    }

}
