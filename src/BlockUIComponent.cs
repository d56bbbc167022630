/*
 * Attaches the pooled "block_info_component" UI to a block and shows the block's current number.
 * The label is drawn dark grey at font size 40 with a small fixed scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockUIComponent : WPoolUIComponent
{
    private Text _num_text;
    public BlockUIComponent(BaseBlock block) : base("block_info_component", block.transform)
    {
        
        _num_text = GetComponentInNode<Text>("Text_num");
        _num_text.text = block.number.ToString();
        _num_text.color = new Color(38f/255, 38f/255, 44f/255);
         _num_text.fontSize = 40;
        _num_text.transform.localScale = Vector3.one * 0.009024139f ;
        
    }
    public Text num_text
    {
        get
        {
            return _num_text;
        }
    }
}
