/*
 * Loads behavior trees from XML files in the bt folder of the resource directory and caches them
 * by file name. The first build reads bt_interface.ini, which gives each interface name a
 * sequential id and a declared parameter count. While the XML is parsed, these two tables turn
 * each node's compile_script into a behavior id, numeric and string parameters and an optional
 * cooldown. GetBT returns a cached tree or builds a new one, and Build walks the XML recursively
 * under a fresh root node. FreeBT frees every cached tree and empties the cache.
 */
#define DEVELOP
using System;
using System.Collections.Generic;
using System.Xml;

public class BehaviorTreeManager
{
    /// <summary>
    /// Built trees keyed by the name passed to GetBT. Only a Build that succeeds adds an entry.
    /// </summary>
    private Dictionary<string, BehaviorTree> allBehaviorTree;
    /// <summary>
    /// Maps each interface name to an id, given from 1 upward in file order. A repeated name keeps
    /// the id it got first.
    /// </summary>
    private Dictionary<string, int> interfaceTable;
    /// <summary>
    /// Maps each interface name to the parameter count in the second field of its line.
    /// ComputeParms compares this count with the parsed arguments to decide whether a cooldown was
    /// supplied.
    /// </summary>
    private Dictionary<string, int> paramTable;
    /// <summary>
    /// A single BTInterface instance, handed to every tree built here.
    /// </summary>
    private BTInterface bti;
    /// <summary>
    /// Set once the interface table has been read, so Build reads it only on the first call.
    /// </summary>
    private bool isReadTable;
    public static float LIMIT_TIME = 0.5f;
    public BehaviorTreeManager()
    {
        allBehaviorTree = new Dictionary<string, BehaviorTree>();
        interfaceTable = new Dictionary<string, int>();
        paramTable = new Dictionary<string, int>();
        bti = new BTInterface();
    }

    /// <summary>
    /// 读取接口列表
    /// </summary>
    public void ReadInterfaceTable()
    {
        string fileName = Resource.S_DIR + "bt/bt_interface.ini";
        System.IO.StreamReader reader = new System.IO.StreamReader(fileName);
        if (reader != null)
        {
            // index is advanced before the count is parsed, so a line whose count fails to parse
            // still uses up an id.
            int index = 1;
            string tempStr = null;
            while ((tempStr = reader.ReadLine()) != null)
            {
                try
                {
                    
                    // Each line has the form name|count; for example "Attack|3" gets the next id
                    // and a count of 3. A line with no '|' throws on info[1], and the catch below
                    // logs it and skips it.
                    string[] info = tempStr.Split('|');
                    if (interfaceTable.ContainsKey(info[0]))
                    {
                        continue;
                    }
                    int id = index++;
                    int count = int.Parse(info[1]);
                    interfaceTable.Add(info[0], id);
                    paramTable.Add(info[0], count);
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }

            reader.Close();
        }

        // Set even when some lines failed, so the file is never read a second time.
        isReadTable = true;
    }

    private BehaviorTree Build(string name)
    {
        // The table must be loaded before parsing, because ComputeParms looks interface names up
        // in it.
        if (!isReadTable)
        {
            ReadInterfaceTable();
        }

        // Returns null for an empty name. Nothing is cached, so the same call fails again next
        // time.
        if (name == null || name == string.Empty)
        {
            return null;
        }

        BehaviorTree tree = new BehaviorTree(bti);

        // This synthetic root takes the children of the document's top-level Node element. The
        // Node element itself does not become a BTNode.
        BTNode root = new BTNode();
        tree.SetRoot(root);

        try
        {
            string fileName = Resource.S_DIR + "/bt/" + name;
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            XmlNodeList itemList = doc.SelectSingleNode("Node").ChildNodes;
            ReadXmlNode(root,itemList);
            // The tree is cached only after the whole file has parsed. On any exception, the catch
            // logs it and Build returns null without caching.
            allBehaviorTree[name] = tree;
            return tree;
        }
        catch (Exception e)
        {
            Debuger.LogError(e.ToString());
            return null;
        }
    }

    /// <summary>
    /// 创建节点树
    /// </summary>
    private void ReadXmlNode(BTNode parent, XmlNodeList nodeList)
    {
        if (nodeList == null)
        {
            return;
        }

        // Replaces the parent's child list. Each XML child becomes a BTNode in document order and
        // is recursed into depth first, so the tree follows the XML nesting. Each child is cast to
        // XmlElement, so a comment or text node throws and ends the whole build through Build's
        // catch.
        parent.nodes = new List<BTNode>();
        foreach (XmlNode node in nodeList)
        {
            XmlElement ele = (XmlElement)node;
            int id = int.Parse(ele.GetAttribute("id"));
            EBehaviorNodeType type =GetType(ele.GetAttribute("type"));

            // When the weight attribute is missing, GetAttribute returns an empty string and the
            // weight stays 0.
            int weight = 0;
            string sweight = ele.GetAttribute("weight");
            if (sweight != null && sweight!=string.Empty)
            {
                weight = int.Parse(sweight);
            }

            BTNode subnode = new BTNode();
            subnode.id = id;
            subnode.type = type;
            subnode.weight = weight;
            subnode.script = ele.GetAttribute("script");
            subnode.parent = parent;
            // This can overwrite the id just set with the first argument of compile_script.
            ComputeParms(ref subnode, ele.GetAttribute("compile_script"));
            parent.nodes.Add(subnode);

            ReadXmlNode(subnode,node.ChildNodes);
        }
    }

    /// <summary>
    /// 获得对应的行为树
    /// </summary>
    public BehaviorTree GetBT(string name)
    {
        if (name == null || name == string.Empty)
        {
            return null;
        }

        // Returns the cached tree. Otherwise Build creates the tree and caches it if it succeeds.
        if (allBehaviorTree.ContainsKey(name))
        {
            return allBehaviorTree[name];
        }

        // 创建新的行为树
        return Build(name);
    }

    /// <summary>
    /// 释放掉从文件中读出来的行为树
    /// </summary>
    public void FreeBT()
    {
        foreach (BehaviorTree bt in allBehaviorTree.Values)
        {
            // Every cached tree is freed before the cache is cleared, so a later GetBT rebuilds
            // from file.
            bt.Free();
        }

        allBehaviorTree.Clear();
    }
    
    /// <summary>
    /// 获得节点类型
    /// </summary>
    private EBehaviorNodeType GetType(string s)
    {
        // A null or unknown type string falls back to Root. Both "condition" and "action" map to
        // Action.
        EBehaviorNodeType type = EBehaviorNodeType.Root;
        if (s == null)
        {
            return type;
        }

        if (s.Equals("selector"))
        {
            type = EBehaviorNodeType.Select;
        }
        else if (s.Equals("randomselector"))
        {
            type = EBehaviorNodeType.SelectRandom;
        }
        else if (s.Equals("probableselector"))
        {
            type = EBehaviorNodeType.SelectWeight;
        }
        else if (s.Equals("sequence"))
        {
            type = EBehaviorNodeType.Sequence;
        }
        else if (s.Equals("randomsequence"))
        {
            type = EBehaviorNodeType.SequenceRandom;
        }
        else if (s.Equals("parallel"))
        {
            type = EBehaviorNodeType.Parallel;
        }
        else if (s.Equals("strictparallel"))
        {
            type = EBehaviorNodeType.ParallelAllTrue;
        }
        else if (s.Equals("hybirdparallel"))
        {
            type = EBehaviorNodeType.ParallelWeight;
        }
        else if (s.Equals("decorator"))
        {
            type = EBehaviorNodeType.Decorate;
        }
        else if (s.Equals("condition") || s.Equals("action"))
        {
            type = EBehaviorNodeType.Action;
        }

        return type;
    }

    /// <summary>
    /// Parses a compile_script of the form name(id,args...). For example, Move(5,1.5,'run',2)
    /// splits into "Move" and "5,1.5,'run',2)". Move gives behaviorID and the count, 5 replaces
    /// node.id, parmV becomes [1.5,2] and parmStr becomes ["run"].
    /// </summary>
    private void ComputeParms(ref BTNode node,string compile_script)
    {
        if (compile_script == null)
        {
            return;
        }

        int count = 0;
        string[] infos = compile_script.Split('(');
        if (infos != null && interfaceTable.ContainsKey( infos[0]))
        {
            node.behaviorID = interfaceTable[infos[0]] ;
            count = paramTable[infos[0]] ;          

            // Cuts off everything from the last ')' onward, leaving only the argument list.
            int last = infos[1].LastIndexOf(")");
            string param = infos[1].Substring(0,last);
            string[] arrParam = param.Split(',');

            if (arrParam != null && arrParam.Length > 0)
            {
                node.id = int.Parse(arrParam[0]);

                int num = 0;
                int strnum = 0;
                // First pass sizes the arrays. Arguments containing a quote count as strings and
                // the rest as numbers. Empty entries from doubled or trailing commas are skipped
                // in both passes so the counts match.
                for (int i = 1; i < arrParam.Length; i++)
                {
                    if (arrParam[i] == string.Empty)
                    {
                        continue;
                    }
                    if (arrParam[i].Contains("'"))
                    {
                        strnum++;
                    }
                    else
                    {
                        num++;
                    }
                }

                node.parmV = new double[num];
                node.parmStr = new string[strnum];
                num = 0;
                strnum = 0;

                for (int j = 1; j < arrParam.Length; j++)
                {
                    if (arrParam[j] == string.Empty)
                    {
                        continue;
                    }

                    // For key=value arguments, only the part after '=' is stored, with the same
                    // quote rule deciding between string and number.
                    if (arrParam[j].Contains("="))
                    {
                        string[] data = (arrParam[j]).Split('=');
                        if (data[1].Contains("'"))
                        {
                            // Drops the first and last characters, meaning the surrounding quotes.
                            node.parmStr[strnum++] = data[1].Substring(1, data[1].Length - 2);
                        }
                        else
                        {
                            node.parmV[num++] = float.Parse(data[1]);
                        }
                        continue;
                    }

                    if (arrParam[j].Contains("'"))
                    {
                        node.parmStr[strnum++] = (arrParam[j]).Substring(1, (arrParam[j]).Length - 2);
                    }
                    else
                    {
                        node.parmV[num++] = Convert.ToDouble(arrParam[j]);
                    }
                }          
             }
        }

        // If more arguments follow the id than the interface declares, the last numeric one
        // becomes the cooldown. For example, a count of 2 with parmV [1.5,2] and parmStr ["run"]
        // gives a size of 3, which is above 2, so cdTime is 2.
        if (count>0)
        {              
             //赋值冷却时间
            int parmSize = 0;
            if (node.parmV!=null)
            {
                parmSize += node.parmV.Length;
            }
            if (node.parmStr!=null)
            {
                parmSize += node.parmStr.Length;
            }
            if (count < parmSize)
            {
                node.cdTime = (float)node.parmV[node.parmV.Length - 1];
            }
         }
    }

    /// <summary>
    /// Builds or fetches one named tree, runs it once with no actor, logs the real time it took,
    /// then frees it. The freed tree stays in allBehaviorTree.
    /// </summary>
    public void Test()
    {
        BehaviorTree bt = GetBT("shouweiduizhang");
        float t1 = UnityEngine.Time.realtimeSinceStartup;
        bt.Run(null,EActorType.PLAYER);
        float t2 = UnityEngine.Time.realtimeSinceStartup;
        Debuger.Log("time----------------------" + (t2-t1));
        bt.Free();
    }
}
