/*
 * Backs one profile item entry. set_Item_info stores the id, name, price and type, and writes the
 * name, formatted price and icon into the UI. The getters and setters read or change the stored
 * values. clicked latches true on a button press and is not reset within this class.
 */
using UnityEngine;
using UnityEngine.UI;

namespace objs
{
    public class ProfileItem_handler : MonoBehaviour
    {
        public int id;
        private string _name;
        private int _price;
        private int _item_type;

        public Text Item_name;
        public Text Item_price;
        public Transform Item_Icon;

        public bool clicked;

        public Button button;

        void Start()
        {
            clicked = false;
            // The listener only sets the flag, so clearing it is up to whatever polls clicked.
            button.onClick.AddListener(() => {
                clicked = true;
            });
        }

        void Update()
        {

        }

        public void set_Item_info(int idx, string name, int price, int item_type, Sprite icon)
        {
            id = idx;
            _name = name;
            _price = price;
            _item_type = item_type;
            
            Item_name.text = _name;
            Item_price.text = Util.getInst().textFormaterWithNumber(_price);
            this.Item_Icon.GetComponent<Image>().sprite = icon;
        }

        public string get_name()
        {
            return _name;
        }

        public void set_name(string value)
        {
            _name = value;
            if (Item_name != null)
            {
                Item_name.text = _name;
            }

        }

        public int get_price()
        {
            return _price;
        }

        /// <summary>
        /// Changes only the stored price. Unlike set_name, the price text keeps the old value until
        /// set_Item_info runs again.
        /// </summary>
        public void set_price(int value)
        {
            _price = value;
        }

        public int get_type()
        {
            return _item_type;
        }

        public void set_type(int value)
        {
            _item_type = value;
        }
        
    }
}
