/*
 * Concrete serializable RandomPoolElement entry that holds a Section.
 */
using TORVEVIK.UnityToolkit;
using System;

[Serializable]
public class SectionPoolElem : RandomPoolElement<Section>
{
    
}
