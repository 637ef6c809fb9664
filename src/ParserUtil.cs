/*
 * Reads the roles and store tables from XML text assets under Resources and turns each child of
 * itemslist/items into a RoleModel or StoreItemModel. Both methods load and parse the asset again
 * on every call and return a new list in document order; an items node with no children gives an
 * empty list.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ParserUtil
{

    /// <summary>
    /// Every attribute read below must be present: GetNamedItem returns null for a missing one and
    /// reading Value then throws, as does int.Parse when id is not a whole number, e.g. id="7"
    /// gives ID 7.
    /// </summary>
    public List<RoleModel> parserRoles()
    {
        // If no asset exists at this path, xml is null and reading its text throws.
        TextAsset xml = Resources.Load("data/roles", typeof(TextAsset)) as TextAsset;
        XmlDocument doc = new XmlDocument();
        // A null resolver stops the parser from fetching any external DTD or entity the text
        // refers to.
        doc.XmlResolver = null;
        doc.LoadXml(xml.text);
        XmlNode root = doc.SelectSingleNode("itemslist").SelectSingleNode("items");
        XmlNodeList nodeList = root.ChildNodes;
        List<RoleModel> rList = new List<RoleModel>();
        RoleModel rModel = null;
        // Each child must be an element; any other node, such as a comment, fails the cast.
        foreach (XmlElement xe in nodeList)
        {
            XmlAttributeCollection xmlc = xe.Attributes;
            rModel = new RoleModel();
            rModel.ID = int.Parse(xmlc.GetNamedItem("id").Value);
            rModel.name = xmlc.GetNamedItem("name").Value;
            rModel.price = xmlc.GetNamedItem("price").Value;
            rModel.skill = xmlc.GetNamedItem("skill").Value;
            rModel.description = xmlc.GetNamedItem("description").Value;
            rModel.attr1 = xmlc.GetNamedItem("attr1").Value;
            rModel.attr2 = xmlc.GetNamedItem("attr2").Value;
            rModel.attr3 = xmlc.GetNamedItem("attr3").Value;
            rModel.attr4 = xmlc.GetNamedItem("attr4").Value;
            rModel.attr5 = xmlc.GetNamedItem("attr5").Value;
            rList.Add(rModel);
        }
        return rList;
    }

    public List<StoreItemModel> parserStoreItems()
    {
        TextAsset xml = Resources.Load("data/store", typeof(TextAsset)) as TextAsset;
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(xml.text);
        XmlNode root = doc.SelectSingleNode("itemslist").SelectSingleNode("items");
        XmlNodeList nodeList = root.ChildNodes;
        List<StoreItemModel> rList = new List<StoreItemModel>();
        StoreItemModel rModel = null;
        foreach (XmlElement xe in nodeList)
        {
            XmlAttributeCollection xmlc = xe.Attributes;
            rModel = new StoreItemModel();
            rModel.ID = int.Parse(xmlc.GetNamedItem("id").Value);
            rModel.bigspriteName = xmlc.GetNamedItem("bigspriteName").Value;
            rModel.smallspriteName = xmlc.GetNamedItem("smallspriteName").Value;
            // price is kept as the raw attribute string, as in parserRoles.
            rModel.price = xmlc.GetNamedItem("price").Value;
            rModel.title = xmlc.GetNamedItem("title").Value;
            rModel.description = xmlc.GetNamedItem("description").Value;
            rModel.buttonspriteName = xmlc.GetNamedItem("buttonspriteName").Value;
            rList.Add(rModel);
        }
        return rList;
    }
}
