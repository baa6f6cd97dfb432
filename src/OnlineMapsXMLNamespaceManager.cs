/*
 * An XmlNamespaceManager that only passes its name table to the base constructor.
 */
using System.Xml;
using UnityEngine;

public class OnlineMapsXMLNamespaceManager : XmlNamespaceManager
{
    public OnlineMapsXMLNamespaceManager(XmlNameTable table) : base(table)
    {
    }
}
