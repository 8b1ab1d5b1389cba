using UnityEngine;
using UnityEngine.UI;

namespace objs {
	// A shop item: an entry of the catalogue (Main's item lists) and the shop cell showing one.
	public class Shop_ItemHandler : MonoBehaviour {
		private int _id;
		private string _name;
		private int _price;
		private string _desc;
		private string _type;
		private int _priceType;	// 1 diamond, 2 coin, -1 bought in the store
		private int _diamond;	// diamonds in a diamond pack
		private string _url;

		public Text Item_name;
		public Text Item_price;
		public Text Description;
		public Transform Item_Sale;
		public Transform Item_Equipped;
		public Button button;
		public Button info_btn;

		public bool isInvent;
		public bool isEquipped;
		// ShopHandler polls these and clears them
		public bool clicked;
		public bool infoClicked;

		// a new cell shows neither its description nor a sale mark
		void Awake () {
			Description.gameObject.SetActive(false);
			Item_Sale.gameObject.SetActive(false);
		}

		void Start () {
			button.onClick.AddListener(Item_Click);
			info_btn.onClick.AddListener(Info_Click);
		}

		void Update () {
			Item_Equipped.gameObject.SetActive(isEquipped);
		}

		public void Item_Click() {
			clicked = true;
		}

		public void Info_Click() {
			infoClicked = true;
		}

		// the catalogue's entries have no texts, so labels are set only where they exist
		public int get_id() { return _id; }
		public void set_id(int value) { _id = value; }

		public string get_name() { return _name; }
		public void set_name(string value) {
			_name = value;
			if (Item_name != null) Item_name.text = value;
		}

		public int get_price() { return _price; }
		public void set_price(int value) {
			_price = value;
			if (Item_price != null) Item_price.text = Util.getInst().textFormaterWithNumber(value);
		}

		// a diamond pack shows the store's price text instead
		public void set_priceDiamond(string value) {
			if (Item_price != null) Item_price.text = value;
		}

		public string get_desc() { return _desc; }
		public void set_desc(string value) {
			_desc = value;
			if (Description != null) Description.text = value;
		}

		public string get_type() { return _type; }
		public void set_type(string value) { _type = value; }

		public int get_priceType() { return _priceType; }
		public void set_priceType(int value) { _priceType = value; }

		public int get_diamond() { return _diamond; }
		public void set_diamond(int value) { _diamond = value; }

		public string get_URL() { return _url; }
		public void set_URL(string value) { _url = value; }
	}
}
