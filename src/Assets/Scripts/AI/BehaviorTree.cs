/*
 * Evaluates a tree of BTNode objects from the root on each Run call. The agent and actor type are
 * stored in fields so the recursive ProcessChild overloads can reach them without passing them
 * along. The one-argument overload sends Action nodes to IBTCallFunction and all other nodes to
 * the two-argument overload, which applies composite logic by node type. SetRoot must be called
 * before Run, and Run does nothing without a root. Free walks the tree and empties every child
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BehaviorTree
{
    private IBTCallFunction btc;
    private BTNode root;
    private AIBehaviour obj;
    private EActorType type;

    public BehaviorTree(IBTCallFunction btc)
    {
        this.btc = btc;
    }

    public void SetRoot(BTNode node)
    {
        this.root = node;
        // Whatever node is passed is retyped as Root, so only its first child is evaluated.
        root.type = EBehaviorNodeType.Root;
    }

    public void Run(AIBehaviour obj, EActorType type)
    {
        if (this.root == null)
        {
            return;
        }
        // These stay set after Run returns and are replaced on the next call.
        this.obj = obj;
        this.type = type;

        ProcessChild(this.root);
    }

    private bool ProcessChild(BTNode node, List<BTNode> nodes)
    {
        bool ret = false;

        // Root evaluates only nodes[0]; any further children are ignored.
        if (node.type == EBehaviorNodeType.Root)
        {
            return ProcessChild(nodes[0]);
        }
        else if (node.type == EBehaviorNodeType.Select)
        {
            // Select stops at the first child that succeeds; it returns false when all fail or
            // when the list is empty.
            foreach (BTNode each in nodes)
            {
                ret = ProcessChild(each);
                if (ret)
                {
                    break;
                }
            }
            return ret;
        }
        else if (node.type == EBehaviorNodeType.SelectRandom)
        {
            // The child list is reordered in place, so the new order carries over to later runs;
            // evaluation then follows Select rules.
            InterruptNode(nodes);

            foreach (BTNode each in nodes)
            {
                ret = ProcessChild(each);
                if (ret)
                {
                    break;
                }
            }

            return ret;
        }
        else if (node.type == EBehaviorNodeType.SelectWeight)
        {
            // node.weight holds the total weight, and the roll is an integer from 1 to the total
            // inclusive, because the int Random.Range excludes its maximum. Example: child weights
            // 3 and 5 with a total of 8 and a roll of 4 gives 4 > 3, so the roll becomes 1, and 1
            // <= 5 picks the second child. If the total exceeds the sum of the child weights, a
            // high roll matches no child and the result is false.
            int totalWeight = node.weight;
            int currWeight = UnityEngine.Random.Range(1, totalWeight + 1);

            for (int i = 0; i < nodes.Count; i++)
            {
                if (currWeight <= nodes[i].weight)
                {
                    return ProcessChild(nodes[i]);
                }
                currWeight -= nodes[i].weight;
            }
        }
        else if (node.type == EBehaviorNodeType.Sequence)
        {
            // Sequence stops at the first failure; it returns true only when every child succeeds,
            // and false for an empty list.
            foreach (BTNode each in nodes)
            {
                ret = ProcessChild(each);
                if (!ret)
                {
                    break;
                }
            }
            return ret;
        }
        else if (node.type == EBehaviorNodeType.SequenceRandom)
        {
            InterruptNode(nodes);
            foreach (BTNode each in nodes)
            {
                ret = ProcessChild(each);
                if (!ret)
                {
                    break;
                }
            }
            return ret;
        }
        else if (node.type == EBehaviorNodeType.Parallel)
        {
            // Parallel runs every child without stopping early and succeeds if any child
            // succeeded.
            foreach (BTNode each in nodes)
            {
                if (ProcessChild(each))
                    ret = true;
            }
            return ret;
        }
        else if (node.type == EBehaviorNodeType.ParallelAllTrue)
        {
            bool[] retArr = new bool[nodes.Count];
            // Every child runs before any result is checked, so later children still run after an
            // earlier one fails; an empty list gives true.
            for (int i = 0; i < nodes.Count; i++)
            {
                retArr[i] = ProcessChild(nodes[i]);
            }

            for (int i = 0; i < retArr.Length; i++)
            {
                if (!retArr[i])
                {
                    return false;
                }
                else
                    continue;
            }
            return true;
        }
        else if (node.type == EBehaviorNodeType.ParallelWeight)
        {
            // node.weight is the minimum number of successful children. Example: 3 children,
            // weight 2, two succeed, so the result is true; a weight of 0 always gives true.
            bool[] retArr = new bool[nodes.Count];
            for (int i = 0; i < nodes.Count; i++)
            {
                retArr[i] = ProcessChild(nodes[i]);
            }
            int threshold = 0;
            for (int i = 0; i < retArr.Length; i++)
            {
                if (retArr[i])
                {
                    threshold++;
                }
            }

            if (threshold >= node.weight)
            {
                return true;
            }
            else
                return false;
        }
        else if (node.type == EBehaviorNodeType.Decorate)
        {
            // The decorator's own check goes through btc first; only on success is its single
            // child evaluated, otherwise the result is false.
            if (btc.CallFunction(obj, type, node))
            {
                return ProcessChild(nodes[0]);
            }
        }
        return ret;
    }

    /// <summary>
    /// 用于正常节点的
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    private bool ProcessChild(BTNode node)
    {
        // Action nodes are leaves handled by btc; every other type recurses into its child list.
        if (node.type == EBehaviorNodeType.Action)
        {
            return btc.CallFunction(obj, type, node);
        }
        else
        {
            return ProcessChild(node, node.nodes);
        }
    }

    /// <summary>
    /// Makes five random swaps of neighbouring children. The int Random.Range excludes count - 1,
    /// so index1 runs from 0 to count - 2 and index2 stays in range. With exactly two children
    /// index1 is always 0, so the five swaps reverse the pair on every call.
    /// </summary>
    private void InterruptNode(List<BTNode> nodes)
    {
        int count = nodes.Count;
        if (count < 2)
        {
            return;
        }
        BTNode temp = null;
        for (int i = 0; i < 5; i++)
        {
            int index1 = UnityEngine.Random.Range(0, count - 1);
            int index2 = index1 + 1;

            temp = nodes[index1];
            nodes[index1] = nodes[index2];
            nodes[index2] = temp;
        }
    }

    public void Free()
    {
        // Free(root) clears the whole subtree recursively and returns root's parent, so the loop
        // runs once for a root with no parent.
        for (BTNode nd = this.root; nd != null; nd = Free(nd))
            ;
    }

    private BTNode Free(BTNode node)
    {
        if (node != null)
        {
            // A leaf has nothing to clear; its parent is returned.
            if (node.nodes == null)
            {
                BTNode temp = node.parent;
                node = null;
                return temp;
            }
            else
            {
                // Each child's subtree is cleared before this node's list is emptied and set to
                // null.
                foreach (BTNode each in node.nodes)
                {
                    Free(each);
                }

                node.nodes.Clear();
                node.nodes = null;

                BTNode p = node.parent;
                node = null;
                return p;
            }

        }
        return null;
    }
}
