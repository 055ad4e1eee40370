/*
 * Pages through a fixed list of product objects, showing ProductsPerPage of them at the IAPPos
 * positions and writing "page/pages" to a text field. The arrow handlers keep CurrentPage within 1
 * to amountOfPages and redraw through UpdateList, which first hides every product.
 */
using System.Collections.Generic;
using WelbeVel.IAP;
using WelbeVel.IAP.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShipListButtons : MonoBehaviour 
{
	public int ProductsPerPage = 4;
	public int RowsPerPage = 2;
	private int CurrentPage = 1;
	
	public List<Transform> IAPPos = new List<Transform>();
	public List<GameObject> Products = new List<GameObject>();
	
	public IAPLoadUIPrefabs IAPLoad;
	
	public Text PageNumText;
	
	private int amountOfProducts;
	private int amountOfPages;
	private bool EvenAmount;

	void Start()
	{
		amountOfProducts = Products.Count;
		float getPageAmount = ((float)amountOfProducts / (float)ProductsPerPage);
		// Example: 10 products at 4 per page gives 2.5, so 3 pages. EvenAmount is set only after
		// the first UpdateList call.
		amountOfPages = Mathf.CeilToInt (getPageAmount);
		
		DisableProducts();
		UpdateList(1);
		
		if(getPageAmount > amountOfPages || getPageAmount < amountOfPages){
			EvenAmount = false;
		}
		else{
			EvenAmount = true;
		}
		
		
	}
	
	public void LeftButton()
	{
        if (CurrentPage > 1) {
            CurrentPage--;
            UpdateList(CurrentPage);
        }
	}
	
	public void RightButton()
	{
        if (CurrentPage < amountOfPages) {
            CurrentPage++;
            UpdateList(CurrentPage);
        }
	}
	
	public void  UpdateList(int page)
	{
		DisableProducts();
	
		// Page 3 of 10 products at 4 per page: current is 12, the loop starts at 8 and stops at
		// 10, so two products show.
		int current = (page * ProductsPerPage);
		int rowFronCurrent = (current - ProductsPerPage);

		List<GameObject> currentObject = new List<GameObject>();
		for(int i = 0; i < ProductsPerPage; i++)
		{
			if(!EvenAmount && current > amountOfProducts){
				if(rowFronCurrent + i == amountOfProducts){
					break;
				}
			}
			
			int newCurrent = rowFronCurrent + i;
			
			if(newCurrent < Products.Count){
				currentObject.Add(Products[newCurrent]);
			}
		}
		
		for (int i = 0; i < currentObject.Count; i++) 
		{
			currentObject[i].SetActive(true);
			// IAPPos needs at least ProductsPerPage entries.
			currentObject[i].transform.position = IAPPos[i].position;
		}

		PageNumText.text = page + "/" + amountOfPages;
	}
	
	private void DisableProducts()
	{
		for(int i = 0; i < Products.Count; i++)
		{
			Products[i].SetActive(false);
		}
	}
}
