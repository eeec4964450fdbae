/*
 * A serializable level shape: a section count plus a list of forced sections.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelDef
{
    public int sectionCount;

    public List<Section> forcedSections;
}
