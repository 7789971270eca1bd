using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sequence preview: its preview blocks, one per step, in hierarchy order.
/// </summary>
public class BShowingSeqPreview : MonoBehaviour
{
    public List<BShowingSequcencePreviewBlock> previewBlocks = new List<BShowingSequcencePreviewBlock>();

    void Awake()
    {
        // Blocks not set in the inspector are collected from the children.
        if (previewBlocks.Count == 0)
        {
            previewBlocks.AddRange(GetComponentsInChildren<BShowingSequcencePreviewBlock>(true));
        }
    }
}
