/*
 * Lists the assets that creative mode can choose from: ball prefabs, ball and target skins, sound
 * clips, and a pool of sections.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "CreativeAppDef", menuName = "ChambouleTout/New Creative App Def")]
public class CreativeAppDef : ScriptableObject
{
	public List<ThrowedObject> ballsPrefabs;
	public List<ForcedBallSkin> ballSkins;
	public List<ForcedTargetSkin> targetsSkins;
	public List<AudioClip> sfxList;

	[Header("Sections")]
	[Header("DO NOT MANNUALY EDIT ")]
	[Header("Right click / refresh section")]
	public List<SectionPoolElem> creativesSection;
}
