/*
 * Holds inspector references to the tk2d sprites for the backdrop, static pieces, four tree
 * layers, road and outside strip.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour 
{
	public tk2dTiledSprite sprBack;
	public tk2dSprite[] sprStatic;
	public tk2dSprite[] sprTree0;
	public tk2dSprite[] sprTree1;
	public tk2dSprite[] sprTree2;
	public tk2dSprite[] sprTree3;
	public tk2dTiledSprite sprRoad;
	public tk2dTiledSprite sprOutSide;
	
	public void LastChange()
	{
	}
}
