/*
 * Collects every Block and BonusBox in the scene and links each block's fragments, with damage
 * settings derived from the block. It then answers queries the level-flow logic polls: whether
 * blocks, bonus boxes and fragments have come to rest, whether a bonus is still flying, and
 * whether anything is left inside the camera's area. init and initBonusBox search the loaded
 * scene, so they must run after its objects exist. init also sets the destruction system's
 * per-unit increment. Blocks leave m_blocks through removeBlock, while broken meshes stay listed
 * and are parked above the deactivation line.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockManager : MonoBehaviour
{
  /// <summary>
  /// Bodies moving faster than these linear and angular speeds count as still in motion in the
  /// isSleep checks.
  /// </summary>
  public float m_sleepVelocity = 1.0f;
  public float m_sleepAVelocity = 0.4f;

  [HideInInspector]
  public List<Block> m_blocks = new List<Block>();
  [HideInInspector]
  public List<BonusBox> m_bonusBoxes;
  [HideInInspector]
  public List<GameObject> m_brokenBlocks;

  float m_deactivationBodyPosY;

  static BlockManager m_Instance;

  public static BlockManager getInstance()
  {
    return m_Instance;
  }

  void initSingleton()
  {
    if (m_Instance)
      Debug.Log("Error! Create duplicate singleton");
    else
      m_Instance = this;
  }

  void Awake()
  {
    initSingleton();
    m_bonusBoxes  = new List<BonusBox>();
    m_brokenBlocks = new List<GameObject>();
  }

  public void init()
  {
    // Each call appends to the lists, so calling init twice lists every block twice.
    Block[] blocks = (Block[])FindObjectsOfType(typeof(Block));

    int countDestruct = 0;
    
    foreach (Block block in blocks)
    {
      m_blocks.Add(block);
      block.m_blockManager = this;
      if (block.m_meshBroken)
        m_brokenBlocks.Add(block.m_meshBroken);

      for(int i = 0; i < block.m_fragList.Count; i++)
      {
        DamageController fragmentDmg = block.m_fragList[i].GetComponent<DamageController>();
        if(fragmentDmg)
        {
          // Fragment damage is derived from the parent block; a parent with level damage 10 and
          // impact delta 5 gives fragments 20 and 2.
          fragmentDmg.m_strength          = 100;
          fragmentDmg.m_levelDamage       = block.m_damageController.m_levelDamage * 2;
          fragmentDmg.m_impactDeltaDamage = block.m_damageController.m_impactDeltaDamage * 0.4f;
          fragmentDmg.m_impactMinVelocity = block.m_damageController.m_impactMinVelocity;
          fragmentDmg.m_selfImpactGroundDeltaDamage = block.m_damageController.m_selfImpactGroundDeltaDamage;
          fragmentDmg.m_selfImpactDynDeltaDamage    = block.m_damageController.m_selfImpactDynDeltaDamage * 0.7f;
          fragmentDmg.m_selfImpactDynMinCForce      = block.m_damageController.m_selfImpactDynMinCForce * 0.7f;
          // Every fragment of a block gets the same value, one less than the fragment count; a
          // block with 4 fragments stores 3 in each.
          fragmentDmg.m_data = block.m_fragList.Count - 1;
        }

        BlockFragment fragment = block.m_fragList[i].GetComponent<BlockFragment>();
        if (fragment != null)
        {
          fragment.m_blockManager = this;
          fragment.m_block = block;
        }
      }

      if (block.m_isConsideredForDestruction)
        countDestruct += block.getDestructionCount();
    }

    // Destroying every counted unit sums to 100 percent; 40 units give 2.5 each. With no counted
    // blocks the float division gives infinity.
    DestructionSystem.getInstance().m_valueIncrement = 100.0f / countDestruct;
  }

  public void initBonusBox()
  {
    BonusBox[] bonusBoxes = (BonusBox[])FindObjectsOfType(typeof(BonusBox));

    foreach (BonusBox bonusBox in bonusBoxes)
    {
      m_bonusBoxes.Add(bonusBox);
      bonusBox.init();
    }
  }

  public void setDeactivationBodyPos(float posY)
  {
    // The deactivation line sits 15 below the given y, and broken meshes are then parked 50 above
    // that line; posY 0 puts the line at -15 and the meshes at 35.
    m_deactivationBodyPosY = posY - 15.0f;
    repositonBrokenMeshes();
  }

  public float getDeactivationBodyPos()
  {
    return m_deactivationBodyPosY;
  }

  /// <summary>
  /// Returns false on the first active, non-kinematic block still moving; inactive and kinematic
  /// blocks never hold up the result.
  /// </summary>
  public bool isSleepBlocks()
  {
    foreach (Block block in m_blocks)
    {
      if (block.gameObject.active && !block.Rigidbody.isKinematic &&
         ((block.Rigidbody.velocity.magnitude > m_sleepVelocity) ||
          (block.Rigidbody.angularVelocity.magnitude > m_sleepAVelocity)))
      {
        return false;
      }
    }
    return true;
  }

  public bool isSleepBonus()
  {
    foreach (BonusBox bonusBox in m_bonusBoxes)
    {
      if (bonusBox.gameObject.active)
      {
        Rigidbody rigidbody = bonusBox.GetComponent<Rigidbody>();

        if (!rigidbody.isKinematic &&
           ((rigidbody.velocity.magnitude > m_sleepVelocity) ||
            (rigidbody.angularVelocity.magnitude > m_sleepAVelocity)))
        {
          return false;
        }
      }
    }
    return true;
  }

  /// <summary>
  /// Only children of active broken meshes are checked, and each child needs a Rigidbody.
  /// </summary>
  public bool isSleepFragments()
  {
    foreach (GameObject mesh in m_brokenBlocks)
    {
      if (mesh.active)
      {
        int childCount = mesh.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
          GameObject childObj = mesh.transform.GetChild(i).gameObject;
          if (childObj.active)
          {
            Rigidbody rigidbody = childObj.GetComponent<Rigidbody>();
            if (!rigidbody.isKinematic &&
               ((rigidbody.velocity.magnitude > m_sleepVelocity) ||
                (rigidbody.angularVelocity.magnitude > m_sleepAVelocity)))
            {
              return false;
            }
          }
        }
      }
    }
    return true;
  }

  public void removeBlock(Block block)
  {
    m_blocks.Remove(block);
  }

  public bool isFlyingBonus()
  {
    foreach(BonusBox box in m_bonusBoxes)
    {
      // A box in its MOVE_TO_BUTTON animation counts as flying, which StateListener's BONUS check
      // waits out.
      if (box.getStateAnim() == BonusBox.StateAnim.MOVE_TO_BUTTON)
        return true;
    }
    return false;
  }

  public void repositonBrokenMeshes()
  {
    foreach (GameObject mesh in m_brokenBlocks)
    {
      Vector3 posBrokenMesh = mesh.transform.position;
      posBrokenMesh.y = m_deactivationBodyPosY + 50.0f;
      mesh.transform.position = posBrokenMesh;
    }
  }

  public bool isObjectsInGameArea()
  {
    // Positions must be more than 0.5 inside the left, bottom and right bounds; with min (0, 0)
    // and max x 20, x must lie between 0.5 and 19.5 and y above 0.5. There is no top bound.
    float offset = 0.5f;
    Vector3 minPos = CameraController.getInstance().getMinConstraint();
    Vector3 maxPos = CameraController.getInstance().getMaxConstraint();

    foreach (Block block in m_blocks)
    {
      // Fully destroyed blocks with no joins left are ignored; the rest count wherever they are.
      if (!block.m_isFullDestruction || block.getJoinCount() > 0)
      {
        Vector3 pos = block.transform.position;
        if (pos.x > minPos.x + offset &&
            pos.y > minPos.y + offset &&
            pos.x < maxPos.x - offset)
        {
          return true;
        }
      }
    }

    // broken blocks
    foreach (GameObject mesh in m_brokenBlocks)
    {
      int childCount = mesh.transform.childCount;
      for (int i = 0; i < childCount; i++)
      {
        GameObject childObj = mesh.transform.GetChild(i).gameObject;
        Rigidbody rigidbody = childObj.GetComponent<Rigidbody>();
        // Fragments count only when they have a Rigidbody with gravity on, whatever the parent
        // mesh's active state.
        if (rigidbody && rigidbody.useGravity)
        {
          Vector3 pos = childObj.transform.position;
          if (pos.x > minPos.x + offset &&
              pos.y > minPos.y + offset &&
              pos.x < maxPos.x - offset)
          {
            return true;
          }
        }
      }
    }

    // bonus boxes
    foreach (BonusBox box in m_bonusBoxes)
    {
      // Bonus boxes are tested by position alone, active or not.
      Vector3 pos = box.transform.position;
      if (pos.x > minPos.x + offset &&
          pos.y > minPos.y + offset &&
          pos.x < maxPos.x - offset)
      {
        return true;
      }
    }
    return false;
  }
}
