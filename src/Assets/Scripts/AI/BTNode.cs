/*
 * Plain data for one behaviour-tree node: its kind, children, parent, behaviour ID, weight,
 * cooldown and parameters.
 */
using System.Collections.Generic;

public class BTNode
{
    public int id;
    public BTNode parent;
    public List<BTNode> nodes;
    public EBehaviorNodeType type;
    public int behaviorID;
    public string script;
    public int weight;
    public float cdTime;
    public double[] parmV;
    public string[] parmStr;

    public BTNode()
    {
    }
}
