/*
 * Binds one inventory row. Update_Item copies an item's values into private fields and sets its
 * texts, action button sprite, equipped marker and remaining time, and the getters return the
 * stored values. Clicking the button only logs and raises the public clicked flag.
 */
using UnityEngine;
using UnityEngine.UI;
namespace objs{
	public class Invent_ItemHandler : MonoBehaviour {
		private int _id = 0;
		private string _name;
		private string _desc;
		private string _url;
		private int _qty;
        private string type;
        public Text Item_name;
        public Text Item_desc;
        public Text time_txt;
        public Transform _pic;
        public bool clicked = false;
        public Button button;
        public bool canCraft;
        public Transform equipTrans;
        public Sprite craft;
        public Sprite activate;
        public Sprite open;
        // Use this for initialization
        void Start () {
            // Nothing in this class resets clicked after a press.
            button.onClick.AddListener(() =>
            {
                Util.getInst().Log("Invent Item clicked ==  " + this._name);
                clicked = true;
            });
        }
		
		// Update is called once per frame
		void Update () {
			
		}

        public void Update_Item(int id, int qty, string title, string desc, string type, int equippedItemId = -1, int timeLeft = -1){
            this._id = id;
            this._qty = qty;
            this._name = title;
            this._desc = desc;

            // Quantity prefixes the name only above 1: qty 3 with title Potion gives "3 Potion",
            // while qty 1 gives " Potion" with a leading space.
            this.Item_name.text = (this._qty > 1 ? ""+this._qty : "")+" "+this._name;
            this.Item_desc.text = this._desc;
            // The marker, button and timer are hidden first, so a reused row keeps nothing from an
            // earlier item.
            this.equipTrans.gameObject.SetActive(false);
            this.button.gameObject.SetActive(false);
            this.time_txt.gameObject.SetActive(false);

            // The type argument decides the button here; the stored type field changes only
            // through set_type. A001 gets the craft sprite, while A003 and A004 get the activate
            // sprite.
            if (type == "A001")
            {
                this.button.GetComponent<Button>().image.overrideSprite= this.craft;
                this.button.gameObject.SetActive(true);
            }
            else if (type == "A003")
            {
                this.button.GetComponent<Button>().image.overrideSprite = this.activate;
                this.button.gameObject.SetActive(true);
            }
            else if (type == "A004")
            {
                this.button.GetComponent<Button>().image.overrideSprite = this.activate;
                this.button.gameObject.SetActive(true);
            }
            

            // An equipped item shows the marker and its days left, so 1 reads "1 day" and 5 reads
            // "5 days". An unequipped A002 item gets the activate button instead.
            if (equippedItemId == id)
            {
                this.equipTrans.gameObject.SetActive(true);
                this.time_txt.gameObject.SetActive(true);
                this.time_txt.text = "Time Left : " + timeLeft + (timeLeft > 1 ? " days" : " day");
            }
            else if (type == "A002")
            {
                this.button.GetComponent<Button>().image.overrideSprite = this.activate;
                this.button.gameObject.SetActive(true);
            }
            
        }
		
		public int get_ID(){
			return _id;
		}
		public string get_Name(){
			return _name;
		}
		public string get_Desc(){
			return _desc;
		}
		public int get_Qty(){
			return _qty;
		}
		public void set_Qty(int val){
			_qty = val;
		}
        public void set_type(string val)
        {
            this.type = val;
        }
        public string get_type()
        {
            return this.type;
        }
	}
}
