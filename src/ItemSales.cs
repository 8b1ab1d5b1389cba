/*
 * Fetches the item sales list as JSON and unpacks each detail entry into three parallel lists, so
 * index i of items, discs and disctypes describes one sale. checkSalesEvent must run as a
 * coroutine.
 */
using LitJson;
using Sfs2X.Entities.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemSales  {
	public List<int> items;
	public List<int> discs;
	public List<int> disctypes;
	public ItemSales()
	{
		items = new List<int>();
		discs = new List<int>();
		disctypes = new List<int>();
	}
	public IEnumerator checkSalesEvent()
	{
		WWW www = new WWW(Util.inst.urlItemSales);
		yield return www;
		// the request is released once read; a failed one (no network, an error status) brings no sales
		string text = string.IsNullOrEmpty(www.error) ? www.text : null;
		www.Dispose();
		if (text == null)
		{
			yield break;
		}

		JsonData sales = JsonMapper.ToObject(text);
		for (int i = 0; i < sales["detail"].Count; i++)
		{
			// Each value is turned into a string and then parsed, so numeric strings and JSON
			// numbers both work. A non-numeric value throws, and the entries already added stay in
			// the lists.
			string item_id = string.Empty + sales["detail"][i]["id_item"];
			items.Add(int.Parse(item_id));

			string disc = string.Empty + sales["detail"][i]["disc"];
			discs.Add(int.Parse(disc));

			string disc_type = string.Empty + sales["detail"][i]["disc_type"];
			disctypes.Add(int.Parse(disc_type));
		}
	}
}
