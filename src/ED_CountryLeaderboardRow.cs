/*
 * Holds one country leaderboard entry and copies it into a row's labels and image when the cell
 * view receives its data. SetData casts the generic cell item to the country item and fills the
 * rank, description, value and value type texts. It builds a sprite from the profile texture when
 * one is present.
 */
using UnityEngine;
using UnityEngine.UI;

    public class ED_CountryLeaderboardRowItem : CellDataItem
    {
        public int Rank { get; set; }
        public int CountryId { get; set; }
        public Texture2D ProfileTexture { get; set; }
        public string Description { get; set; }

        public string Value { get; set; }

        public string ValueType { get; set; }

        public ED_Screen Screen { get; set; }
}

    public class ED_CountryLeaderboardRow : ED_CellView
    {
        public Text Rank;
        public Image ProfileImage;
        public Text Description;
        public Text Value;
        public Text ValueType;

        public Button ViewCountryButton;


        private ED_CountryLeaderboardRowItem RowData;
        private void Awake()
        {
            ViewCountryButton.onClick.AddListener(() =>
            {});
        }

        public override void SetData(CellDataItem data)
        {
            base.SetData(data);
            RowData = data as ED_CountryLeaderboardRowItem;

            Rank.text = RowData.Rank.ToString();
            Description.text = RowData.Description;
            Value.text = RowData.Value;
            ValueType.text = RowData.ValueType;
            // With no texture the image keeps whatever sprite it already had, which may come from
            // an item this view showed earlier.
            if (RowData.ProfileTexture != null)
                ProfileImage.sprite = Sprite.Create(RowData.ProfileTexture, new Rect(0.0f, 0.0f, RowData.ProfileTexture.width, RowData.ProfileTexture.height), new Vector2(0.5f, 0.5f));
        }

    }
