/*
 * At start, picks the table texture from the stake scale TableControl.tens: 1, 10, 100, 1000,
 * 10000 and 100000 select textures[0] to textures[5], and any other value keeps the material's
 * texture.
 */
using UnityEngine;

public class TableColorChanger : MonoBehaviour {

	public	Texture[]	textures;

		// Use this for initialization
		void Start ()
		{
		if(TableControl.tens == 1){
			renderer.material.mainTexture = textures[0];
		}else if (TableControl.tens == 10){
			renderer.material.mainTexture = textures[1];		
		}else if (TableControl.tens == 100){
			renderer.material.mainTexture = textures[2];		
		}else if (TableControl.tens == 1000){
			renderer.material.mainTexture = textures[3];		
		}else if (TableControl.tens == 10000){
			renderer.material.mainTexture = textures[4];		
		}else if (TableControl.tens == 100000){
			renderer.material.mainTexture = textures[5];		
		}
		}


}
