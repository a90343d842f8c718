using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
/**
* Represents a single line from the CSV file.
* This can be referenced with an id that we know
* Is in the lowest index line of one of our CSV sheets.
*/
public class CSVArrayElement
{
    Dictionary<string, string> dictionary = new Dictionary<string,string>();

    public CSVArrayElement(string[] stringArrayIds, string[] stringArrayValues)
    {
        for(int x=0; x < stringArrayIds.Length; x++)
        {
            dictionary.Add(stringArrayIds[x], stringArrayValues[x]);
        }
    }

    /**
    * Dummy Constructor for spreadsheets 
    * that dont contain a header in the
    * first row.
    */
    public CSVArrayElement() { }

    public bool DoesContain(string id)
    {
        return dictionary.ContainsKey(id);
    }

    public string GetWithId(string id)
    {
        if(dictionary.ContainsKey(id))
        {
            return dictionary[id];
        }

        return "ERROR!";
    }

    public string[] GetKeys()
    {
        var array = new string[dictionary.Count];
        uint currentIndex = 0;

        foreach (KeyValuePair<string, string> item in dictionary)
        {
            array[currentIndex] = item.Key;
            currentIndex++;
        }

        return array;
    }

    public string GetAllInfoAsString()
    {
        StringBuilder b = new StringBuilder();
        foreach (KeyValuePair<string, string> item in dictionary)
        {
            b.AppendLine(item.Key +" " +item.Value);
        }

        return b.ToString();
    }
}
