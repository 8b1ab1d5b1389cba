/*
 * Keeps a button's child label and a one-shot click flag. click sets the flag, and getClickStatus
 * reports it once and clears it, so a caller that polls sees each click a single time. item has no
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

	
public class item: MonoBehaviour
{
	
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}

public class BtnScript : MonoBehaviour
    {
        public Int32 itemIndex = 0;
        private bool clicked { get; set; }
        public Text btnText { get; set; }

        void Awake()
        {
            btnText = GetComponentInChildren<Text>();
        }

        public void setText(String data)
        {
            btnText.text = data;
            btnText.fontSize = 30;
        }

        public void click(Int32 idx)
        {
            Util.getInst().Log("click on button" + idx + "/" + itemIndex);
            clicked = true;
        }

        /// <summary>
        /// Returns true only on the first poll after a click, and false on every later poll until
        /// the next click.
        /// </summary>
        public Boolean getClickStatus()
        {
            if (this.clicked)
            {
                this.clicked = false;
                return true;
            }

            return this.clicked;
        }
    }
