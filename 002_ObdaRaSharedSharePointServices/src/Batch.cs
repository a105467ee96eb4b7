/*
 * Collects list item commands and turns them into the CAML batch that the list service's
 * UpdateListItems operation takes: a Batch element holding one Method element per command, each
 * with a numeric ID and a Cmd (New, Update or Delete) and one Field element per column value.
 */
using System;
using System.Collections.Generic;

namespace ObdaRa.Shared.SharePointServices
{
  /// <summary>
  /// The service answers each Method with a Result whose ID attribute is "&lt;method id&gt;,&lt;Cmd&gt;",
  /// so the number returned by AddMethod finds the answer to that command.
  /// </summary>
  public class Batch
  {
    List<string> Commands = new List<string>();
    List<IDictionary<string, string>> FieldValues = new List<IDictionary<string, string>>();

    /// <summary>
    /// Adds one command and returns its method ID, counted from 1 in the order of adding. Update
    /// and Delete name the item by an "ID" field.
    /// </summary>
    public int AddMethod(string Cmd, IDictionary<string, string> Fields)
    {
      Commands.Add(Cmd);
      FieldValues.Add(Fields);
      return Commands.Count;
    }

    /// <summary>
    /// Builds the Batch element in a new document, in no namespace, as the service expects it.
    /// </summary>
    public System.Xml.XmlNode GetXML()
    {
      System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
      System.Xml.XmlElement batchElement = xmlDoc.CreateElement("Batch");
      // With "Continue" the service goes on with the next method after one fails, so the reply
      // can hold failed and successful results side by side.
      batchElement.SetAttribute("OnError", "Continue");
      xmlDoc.AppendChild(batchElement);

      for (int i = 0; i < Commands.Count; i++)
      {
        System.Xml.XmlElement methodElement = xmlDoc.CreateElement("Method");
        methodElement.SetAttribute("ID", Convert.ToString(i + 1));
        methodElement.SetAttribute("Cmd", Commands[i]);
        batchElement.AppendChild(methodElement);

        foreach (KeyValuePair<string, string> field in FieldValues[i])
        {
          System.Xml.XmlElement fieldElement = xmlDoc.CreateElement("Field");
          fieldElement.SetAttribute("Name", field.Key);
          // InnerText escapes the value, so text with markup characters is sent as text.
          fieldElement.InnerText = field.Value;
          methodElement.AppendChild(fieldElement);
        }
      }

      return batchElement;
    }
  }
}
