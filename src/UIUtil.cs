/*
 * Draws a number or numeric string as one GUITexture child per character under a parent object.
 * The string overload optionally adds thousands commas, finds the first character's slot from the
 * alignment, places each character by slot index and spacing, and scales the rect by globalScale.
 * Digits use textures[0..9]; comma, slash and plus use textures[10], [11] and [12].
 */
using UnityEngine;

public class UIUtil
{
	public enum NumberAlignment
	{
		Left,
		Middle,
		Right
	}
	
	//创建若干数字的纹理组合，并显示
	static public void numConvertToTextureShow(GameObject parent,int num,Texture[] textures,Rect startPixelInset,float spaceSize,
		Vector2 globalScale,bool isAddComma,NumberAlignment align,int z_layer)
	{		
		string strNum = num.ToString();
		numConvertToTextureShow(parent,strNum,textures,startPixelInset,spaceSize,globalScale,isAddComma,align,z_layer);
	}
	
	static public void numConvertToTextureShow(GameObject parent,string strNum,Texture[] textures,Rect startPixelInset,float spaceSize,
		Vector2 globalScale,bool isAddComma,NumberAlignment align,int z_layer)
	{
		if(isAddComma)
		{
			strNum = addCommaToString(strNum);
		}
		
		int startIndex = 0;
		if(align == UIUtil.NumberAlignment.Left)
		{
			startIndex = 0;
		}
		else if(align == UIUtil.NumberAlignment.Middle)
		{
			// Slots are relative to startPixelInset: Middle with 5 characters gives slots -2..2,
			// and Right with 3 gives -2, -1, 0, so the last character sits at the start rect.
			startIndex = -strNum.Length / 2;
		}
		else {
			startIndex = 1-strNum.Length;
		}
		
		Rect r = startPixelInset;
		for(int i=0;i<strNum.Length;i++)
		{
			r = getIndexPixelInset(startPixelInset,i+startIndex,spaceSize);
			
			GameObject o = new GameObject("num"+strNum[i]);
			o.transform.parent = parent.transform;
			o.AddComponent<GUITexture>();
			if(strNum[i] == ',')
			{
				o.guiTexture.texture = textures[10];
			}
			else if(strNum[i] == '/')
			{
				o.guiTexture.texture = textures[11];
			}
			else if(strNum[i] == '+')
			{
				o.guiTexture.texture = textures[12];
			}
			else
			{
				// Any character other than a digit, ',', '/' or '+' fails in Int32.Parse.
				o.guiTexture.texture = textures[System.Int32.Parse(strNum[i].ToString())];
			}
			o.transform.localPosition = new Vector3(0.0f,0.0f,z_layer);
			// Zero x/y scale makes the GUITexture's size come from pixelInset alone; the z
			// position sets draw order.
			o.transform.localScale = new Vector3(0.0f,0.0f,1.0f);
			                             
			r = getScaledPixelInset(r,globalScale);
			o.guiTexture.pixelInset = r;
		} 
	}
	
	////////////////////////////////////////////////////////////////////////////////
	
	static private Rect getScaledPixelInset(Rect pixelInset,Vector2 globalScale)
	{
		pixelInset.x *= globalScale.x;
		pixelInset.y *= globalScale.y;
		pixelInset.width *= globalScale.x;
		pixelInset.height *= globalScale.y;
		
		return pixelInset;
	}
	
	static private Rect getIndexPixelInset(Rect start,int index,float space)
	{
		// Each slot shifts x by width plus space: width 20, space 2 and index 3 move it by 66.
		start.x += start.width * index + space * index;
		
		return start;
	}
	
	//数字字符串转为字符串，增加逗号
	static private string addCommaToString(string source)
	{
		// Builds the digits reversed, adding a comma after every third unless the next one is '+',
		// then reverses: "12345" gives "12,345", "+1234" gives "+1,234" and "+123" stays "+123".
		string temp = string.Empty;
		int index = source.Length-1;
		int count = 0;
		
		for(;index >= 0; index--)
		{
			count++;
			temp+= source[index];
			if(count == 3)
			{
				count = 0;
				
				if(index-1 >= 0 && source[index-1] != '+')
				{
					temp += ',';
				}
			}
		}
		
		string result = string.Empty;
		for(int i=temp.Length-1;i>=0;i--)
		{
			result += temp[i];
		}
		
		return result;
	}
}
