/*
 * Holds the table's inspector-set positions, spacings and card scales for portrait and landscape,
 * and returns the set that fits the screen, re-read on every access. Subclasses fill CardSlots and
 * supply the foundation and stock transforms. The game logic reads slot positions by index from
 * CardSlots, and it spaces drawn, stacked and squeezed cards with HorizontalSpace, VerticalSpace
 * and offsetOnZ.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CardGameFramework
{
    /// <summary>
    /// Where the table's slots, holders and piles go for the screen's orientation and size.
    /// </summary>
    public abstract class CardGameLayout : MonoBehaviour
    {
        public CardGamelogic cardGameLogic;
        public Transform CardHolder;
        public Transform DeckHolder;

        /// <summary>
        /// Indexed by slot number (row * 10 + column); GetSlotPosition indexes straight into it, so
        /// every slot the logic uses needs an entry here.
        /// </summary>
        public List<Vector3> CardSlots = new List<Vector3>();

        public Vector3 Portrait_DeckHolder_Pos;
        public Vector3 Portrait_TopPile_Pos;
        public Vector3 Portrait_Start_Pos;
        public Vector3 Landscape_DeckHolder_Pos;
        public Vector3 Landscape_TopPile_Pos;
        public Vector3 Landscape_Start_Pos;

        public float Portrait_HorizontalSpace = 0.5f;
        public float Portrait_VerticalSpace = 0.25f;
        public float Landscape_HorizontalSpace = 0.9f;
        public float Landscape_VerticalSpace = 0.3f;

        public float Phone_CardScale = 1f;
        public float Tablet_CardScale = 0.9f;

        /// <summary>
        /// Depth step for stacked cards: each stock or foundation card sits this much lower in z
        /// than the one before it.
        /// </summary>
        public float offsetOnZ = 0.01f;
        public float offsetOnCameraFarClipPlane = 10f;

        bool IsLandscape
        {
            // Only LandscapeLeft counts as landscape; every other orientation, LandscapeRight
            // included, takes the portrait values.
            get { return OrientationController.CurrentScreenOrientation == ScreenOrientation.LandscapeLeft; }
        }

        /// <summary>
        /// A camera aspect near 4:3 or 3:4 is a tablet's.
        /// </summary>
        public bool IsTablet
        {
            get
            {
                // Read from the main camera each time, so a changed aspect shows up on the next
                // read.
                float aspect = Camera.main.aspect;
                return (aspect >= Constants.aspect43_min && aspect <= Constants.aspect43_max) || (aspect >= Constants.aspect34_min && aspect <= Constants.aspect34_max);
            }
        }

        public float CardScaleMultiply
        {
            get { return IsTablet ? Tablet_CardScale : Phone_CardScale; }
        }

        /// <summary>
        /// This property and the ones below choose on every read, so an orientation change applies
        /// the next time they are read, with nothing to recompute.
        /// </summary>
        public Vector3 DeckHolderPosition
        {
            get { return IsLandscape ? Landscape_DeckHolder_Pos : Portrait_DeckHolder_Pos; }
        }

        public Vector3 TopPilePosition
        {
            get { return IsLandscape ? Landscape_TopPile_Pos : Portrait_TopPile_Pos; }
        }

        public Vector3 StartLayoutPosition
        {
            get { return IsLandscape ? Landscape_Start_Pos : Portrait_Start_Pos; }
        }

        public float HorizontalSpace
        {
            get { return IsLandscape ? Landscape_HorizontalSpace : Portrait_HorizontalSpace; }
        }

        public float VerticalSpace
        {
            // CheckIfSlotOffScreen uses this both as the margin above the screen's bottom and as
            // the normal step between rows.
            get { return IsLandscape ? Landscape_VerticalSpace : Portrait_VerticalSpace; }
        }

        /// <summary>
        /// This spaces the drawn-card fan: the first card sits one space right of the deck holder,
        /// and each later card a further 0.3 space. With 0.9, card 2 sits at 0.9 + 0.54 = 1.44.
        /// </summary>
        public float GetHorizontalSpaceBetweenEachCard()
        {
            return HorizontalSpace;
        }

        protected abstract void CalculatePortraitLayout();
        protected abstract void CalculateLandscapeLayout();
        protected abstract void StartDealCardLogic();
        public abstract List<int> GetInitCardSlots();
        /// <summary>
        /// The logic asks for one transform per foundation index when it sets up the table.
        /// </summary>
        public abstract Transform GetTopPileTransform(int i = 0);
        public abstract Transform GetDeckHolderTransform(int i = 0);
    }
}
