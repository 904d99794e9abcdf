/*
 * Lets the player place tracked bombs by tapping the screen and keeps count of how many of each
 * type remain. init collects the scene bombs through addBomb, which appends each one to m_bombList
 * and raises its type's count. createBomb takes an unplaced bomb of m_currentBombType and moves it
 * out of blocking geometry using changePosition and checkPosition, which is built on checkSegment.
 * Stock is spent only once a placement succeeds. FixedUpdate, startExplodeBombs, isSleepBobms and
 * isExplodedAllBombs then poll the tracked bombs during detonation.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps every non-level bomb in the scene plus a per-type stock count; placing a bomb draws from
/// the stock, and only bombs not placed yet (DEACTIVATED) can be placed.
/// </summary>
public class BombManager : MonoBehaviour
{
    /// <summary>
    /// init selects this type when it is not BombType.NULL; otherwise init falls back to the first
    /// type in m_bombCountList.
    /// </summary>
    public BombType m_initialBombType;
    /// <summary>
    /// Layers that every placement raycast tests against; only colliders on these layers count as
    /// blocking a bomb.
    /// </summary>
    public LayerMask m_layerMask = new LayerMask();
    /// <summary>
    /// Awake sets this to true; while it is false, createBomb never moves a bomb and reports
    /// failure to the listener.
    /// </summary>
    [HideInInspector]
    public bool m_isCreateBomb = false;
    /// <summary>
    /// The type that createBomb draws from; init sets it.
    /// </summary>
    [HideInInspector]
    public BombType m_currentBombType;
    /// <summary>
    /// Stock entry for one type. Because it is a struct, a list entry is changed by copying it out,
    /// editing the copy and writing it back, as incrementBombCount and decrementBombCount do.
    /// </summary>
    public struct BombCount
    {
        public BombCount(BombType type)
        {
            m_bombType = type;
            count = 0;
        }

        public BombType m_bombType;
        public int count;
    }
    /// <summary>
    /// Pairs a tracked bomb with the type read from it when it was added.
    /// </summary>
    public struct BombInfo
    {
        public BombType m_bombType;
        public Bomb m_bomb;
    }

    private int m_bombCount = 0;
    public List<GameObject> m_bombPrefabs = new List<GameObject>();
    public float m_sleepVelocity = 1.0f;
    public float m_sleepAVelocity = 0.4f;

    /// <summary>
    /// Holds every added bomb, placed or not, until removeBomb; both placement lookup and explosion
    /// polling read it.
    /// </summary>
    private List<BombInfo> m_bombList = new List<BombInfo>();
    /// <summary>
    /// Holds at most one entry per type, in order of first appearance, because createBombCount
    /// rejects duplicates.
    /// </summary>
    private List<BombCount> m_bombCountList = new List<BombCount>();
    private Vector2 m_touchBeginPos = new Vector2();
    private BombListener m_bombListener = null;

    private static BombManager m_Instance = null;

    public static BombManager getInstance()
    {
        return m_Instance;
    }
    /// <summary>
    /// The first instance to wake becomes the shared one; later instances only log and leave it
    /// unchanged.
    /// </summary>
    private void initSingleton()
    {
        if (!m_Instance)
            m_Instance = this;
        else
            Debug.Log("Error! Create duplicate singleton");
    }

	private void Awake()
	{
        initSingleton();
        m_isCreateBomb = true;
	}

	private void Start()
	{
	}

    private void FixedUpdate()
    {
        // Iterating a snapshot keeps the loop valid even if m_bombList changes while bombs are
        // updated.
        BombInfo[] bombs = m_bombList.ToArray();
        foreach (BombInfo bombInfo in bombs)
        {
            bombInfo.m_bomb.updatePreExplode();
        }
    }

    /// <summary>
    /// Must run after BombListener exists, because each addBomb raises a count and notifies
    /// m_bombListener. Only bombs without m_isLevelElement are tracked, and each adds one to its
    /// type's stock; two POWDER bombs and one other bomb give POWDER a count of 2 and the other
    /// type 1.
    /// </summary>
    public void init()
    {
        m_bombListener = BombListener.getInstance();
        Bomb[] bombs = Object.FindObjectsOfType(typeof(Bomb)) as Bomb[];
        foreach (Bomb bomb in bombs)
        {
            if (!bomb.m_isLevelElement)
                addBomb(bomb);
        }

        // With no tracked bombs, m_currentBombType keeps its previous value.
        if (m_bombCountList.Count > 0)
        {
            if (m_initialBombType != BombType.NULL)
                m_currentBombType = m_initialBombType;
            else
                m_currentBombType = m_bombCountList[0].m_bombType;
        }
    }

    /// <summary>
    /// Instantiates every prefab whose Bomb matches the type, so two matching prefabs add two bombs
    /// and raise the count by two; with no match nothing is added.
    /// </summary>
    public void addBomb(BombType type)
    {
        foreach (GameObject obj in m_bombPrefabs)
        {
            Bomb bomb = obj.GetComponent<Bomb>();
            if (bomb && bomb.m_type == type)
            {
                GameObject missile = Instantiate(obj) as GameObject;
                bomb = missile.GetComponent<Bomb>();
                if (bomb)
                    addBomb(bomb);
            }
        }
    }

    /// <summary>
    /// Duplicates are not checked, so adding the same bomb twice tracks it twice and counts it
    /// twice.
    /// </summary>
    public void addBomb(Bomb bomb)
    {
        BombInfo bombInfo = new BombInfo();
        bombInfo.m_bombType = bomb.m_type;
        bombInfo.m_bomb = bomb;

        m_bombList.Add(bombInfo);

        // The entry must exist first, because incrementBombCount only updates entries it finds.
        createBombCount(bombInfo.m_bombType);
        incrementBombCount(bombInfo.m_bombType);
    }

    /// <summary>
    /// Removes only the first matching entry and leaves the type's stock count unchanged; the break
    /// right after Remove ends the loop before the changed list is enumerated again.
    /// </summary>
    public void removeBomb(Bomb bomb)
    {
        foreach (BombInfo bombInfo in m_bombList)
        {
            if (bombInfo.m_bomb == bomb)
            {
                m_bombList.Remove(bombInfo);
                break;
            }
        }
    }
    /// <summary>
    /// Returns 0 both for a type without an entry and for one whose stock is spent.
    /// </summary>
    public int getCount(BombType type)
    {
        for (int i = 0; i < m_bombCountList.Count; ++i)
        {
            if (m_bombCountList[i].m_bombType == type)
                return m_bombCountList[i].count;
        }
        return 0;
    }
    /// <summary>
    /// Counts types, not bombs: stocks of 3, 0 and 2 give 2.
    /// </summary>
    public int getCountBomb()
    {
        int countBomb = 0;
        for (int i = 0; i < m_bombCountList.Count; ++i)
        {
            if (m_bombCountList[i].count > 0)
                ++countBomb;
        }
        return countBomb;
    }
    /// <summary>
    /// Skips POWDER bombs and returns true when any other bomb's preExplode reports true; it works
    /// on a snapshot of the list.
    /// </summary>
    public bool startExplodeBombs()
    {
        bool isBombs = false;
        BombInfo[] bombs = m_bombList.ToArray();
        foreach (BombInfo bombInfo in bombs)
        {
            bool isReplace = (bombInfo.m_bombType == BombType.POWDER);
            if (!isReplace)
            {
                if (bombInfo.m_bomb.preExplode())
                    isBombs = true;
            }
        }
        return isBombs;
    }
    /// <summary>
    /// Indexes m_bombList in the order addBomb appended; an index out of range throws.
    /// </summary>
    public Bomb getBomb(int index)
    {
        return m_bombList[index].m_bomb;
    }
    public int getBombCount()
    {
        return m_bombList.Count;
    }

    /// <summary>
    /// True when every activated bomb's Rigidbody is sleeping; bombs that are not activated are
    /// ignored, and an empty list gives true.
    /// </summary>
    public bool isSleepBobms()
    {
        for (int i = 0; i < m_bombList.Count; ++i)
        {
            if (m_bombList[i].m_bomb.isActivated())
            {
                if (!m_bombList[i].m_bomb.Rigidbody.IsSleeping())
                    return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Returns false while any activated non-POWDER bomb is still CREATED or PRE_EXPLODE; other
    /// states and inactive bombs do not hold it back.
    /// </summary>
    public bool isExplodedAllBombs()
    {
        for (int i = 0; i < m_bombList.Count; ++i)
        {
            if (m_bombList[i].m_bomb.isActivated())
            {
                if (m_bombList[i].m_bombType != BombType.POWDER)
                {
                    Bomb.BombState state = m_bombList[i].m_bomb.getState();
                    if (state == Bomb.BombState.PRE_EXPLODE || state == Bomb.BombState.CREATED)
                        return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Sums stock over all types: counts of 3 and 2 give 5, where getCountBomb would give 2.
    /// </summary>
    public int getRealBombCount()
    {
        int countBomb = 0;
        for (int i = 0; i < m_bombCountList.Count; ++i)
        {
            countBomb += m_bombCountList[i].count;
        }
        return countBomb;
    }
    /// <summary>
    /// Adds a zero-count entry only when the type is absent, so repeated calls leave one entry.
    /// </summary>
    private void createBombCount(BombType type)
    {
        bool isIntersect = false;
        for (int i = 0; i < m_bombCountList.Count; ++i)
        {
            if (m_bombCountList[i].m_bombType == type)
            {
                isIntersect = true;
                break;
            }
        }
        if (!isIntersect)
        {
            BombCount bc = new BombCount(type);
            m_bombCountList.Add(bc);
        }
    }
    /// <summary>
    /// Unknown types are ignored and the listener is not notified. The listener receives the new
    /// count before the edited copy is written back.
    /// </summary>
    public void incrementBombCount(BombType type)
    {
        for (int i = 0; i < m_bombCountList.Count; ++i)
        {
            if (m_bombCountList[i].m_bombType == type)
            {
                BombCount bombCount = m_bombCountList[i];
                bombCount.count++;
                m_bombListener.onIncrementBombCount(type, bombCount.count);
                m_bombCountList[i] = bombCount;
                break;
            }
        }
    }
    /// <summary>
    /// Fails when the type is missing or its count is already 0, so stock never goes negative; a
    /// successful decrement notifies the listener with the reduced count.
    /// </summary>
    public bool decrementBombCount(BombType type)
    {
        bool isDecrement = false;
        for (int i = 0, len = m_bombCountList.Count; i < len; ++i)
        {
            if (m_bombCountList[i].m_bombType == type)
            {
                BombCount bombCount = m_bombCountList[i];
                if (bombCount.count > 0)
                {
                    bombCount.count--;
                    m_bombListener.onDecrementBombCount(type, bombCount.count);
                    m_bombCountList[i] = bombCount;
                    isDecrement = true;
                    break;
                }
            }
        }
        return isDecrement;
    }

    /// <summary>
    /// Returns the first tracked bomb of this type that is still DEACTIVATED, or null when all are
    /// placed or none exist; createBomb does nothing on null.
    /// </summary>
    public Bomb getBomb(BombType type)
    {
        int len = m_bombList.Count;
        Bomb bomb = null;
        for (int i = 0; i < len; ++i)
        {
            if (m_bombList[i].m_bombType == type)
            {
                if (m_bombList[i].m_bomb.getState() == Bomb.BombState.DEACTIVATED)
                {
                    bomb = m_bombList[i].m_bomb;
                    break;
                }
            }
        }
        return bomb;
    }

    /// <summary>
    /// Returns true only when a bomb is placed and stock is spent. The bomb's GameObject is
    /// disabled while probing, which keeps its own colliders out of the raycasts. On every failure
    /// it is re-enabled and put back at oldPosition.
    /// </summary>
    public bool createBomb(Vector3 screenPoint)
    {
        BombType bombType = m_currentBombType;
        bool isCreatedRay = false;
        Vector3 screenStartPosition = Camera.main.ScreenToWorldPoint(screenPoint);
        Vector3 startPosition = screenStartPosition;
        Vector3 normalDirection = new Vector3();
        Bomb bomb = getBomb(bombType);

        if(bomb)
        {
            Vector3 oldPosition = bomb.transform.position;
            screenStartPosition.z = bomb.transform.position.z;
            bomb.gameObject.SetActive(false);
            bool isChange = false;

            Ray mr = Camera.main.ScreenPointToRay(screenPoint);
            RaycastHit mhit = new RaycastHit();
            // isMR says whether the tap lands on blocking geometry. Only then is the bomb moved to
            // a border point found by changePosition; otherwise it stays at the tapped point.
            bool isMR = Physics.Raycast(mr, out mhit, 500f, m_layerMask);
            m_bombListener.onCreateBomb(startPosition);
            if (m_isCreateBomb)
            {
                bomb.transform.position = screenStartPosition;
                if (isMR)
                {
                    // If the tap is inside geometry and no border point of the 0.5-scaled bounds
                    // qualifies, isChange stays false and placement fails.
                    if (changePosition(bomb, screenStartPosition, 0.5f, ref normalDirection))
                    {
                        bomb.transform.position = normalDirection;
                        isChange = true;
                    }
                }
                else
                {
                    isChange = true;
                }
            }
            if (isChange)
            {
                bomb.gameObject.SetActive(true);
                normalDirection = Vector3.zero;
                bool isIntersect = false;
                // The larger probe (0.52 and 0.9 plus the bomb's factors) computes a correction,
                // which is applied. The smaller probe around the moved position only decides
                // through isIntersect whether any segment still hits.
                if (checkPosition(bomb, 0.52f + bomb.m_availableCreateFactorXY, 0.9f + bomb.m_availableCreateFactorDiagonal, ref normalDirection, out isIntersect))
                {
                    screenStartPosition = normalDirection;
                    bomb.transform.position = screenStartPosition;

                    // Only isIntersect is read from this call; the corrected position it writes is
                    // not applied.
                    checkPosition(bomb, 0.5f + bomb.m_availableCreateFactorXY_2, 0.87f + bomb.m_availableCreateFactorDiagonal_2, ref normalDirection, out isIntersect);
                    if (!isIntersect)
                    {
                        // A placed bomb ends at z = 0, whatever z was used while probing.
                        screenStartPosition.z = 0;
                        // Stock is spent last, so a failed placement never consumes a bomb. If the
                        // count is already 0, isCreatedRay stays false, so onNoCreateBomb is not
                        // sent before the bomb is restored.
                        if (decrementBombCount(bomb.m_type))
                        {
                            bomb.activate(true);
                            bomb.transform.position = screenStartPosition;
                            bomb.initCreate();
                            m_bombListener.onAfterCreateBomb();

                            return true;
                        }
                    }
                    else
                        isCreatedRay = true;
                }
                else
                    isCreatedRay = true;
            }
            else
                isCreatedRay = true;
            if(isCreatedRay)
                m_bombListener.onNoCreateBomb(startPosition);
            // Every failure path reaches this point, which restores the bomb's visibility and its
            // position before the tap.
            bomb.gameObject.SetActive(true);
            bomb.transform.position = oldPosition;
        }
        return false;
    }
    /// <summary>
    /// Finds border points of the bounds scaled by sizeFactor that sit over free screen space but
    /// still hit geometry on the way back to bombPosition. Of these it writes to position the one
    /// whose ray travels farthest before the hit. If only bottom (0.3) and left (0.7) qualify,
    /// position becomes the left point.
    /// </summary>
    public bool changePosition(Bomb bomb, Vector3 bombPosition, float sizeFactor, ref Vector3 position)
    {
        GKitUtils.BorderRect border = GKitUtils.getInstance().getBorder(bomb.Renderer.bounds, bomb.transform.position, sizeFactor);
        Vector3 belowPoint = Camera.main.WorldToScreenPoint(border.m_bottom);
        Vector3 abovePoint = Camera.main.WorldToScreenPoint(border.m_top);
        Vector3 rightPoint = Camera.main.WorldToScreenPoint(border.m_left);
        Vector3 leftPoint = Camera.main.WorldToScreenPoint(border.m_right);

        List<Vector3> vectors = new List<Vector3>();
        List<float> distances = new List<float>();
        RaycastHit hit = new RaycastHit();

        Ray r = Camera.main.ScreenPointToRay(belowPoint);
        // A border point counts as free when the camera ray through its screen position hits
        // nothing on m_layerMask within 500 units.
        if (!Physics.Raycast(r, 500f, m_layerMask))
        {
            Vector3 line = bombPosition - border.m_bottom;
            float length = Vector3.Distance(bombPosition, border.m_bottom);
            // This cast toward bombPosition measures how far the free point lies from the blocking
            // surface.
            bool isHit = Physics.Raycast(border.m_bottom, line.normalized, out hit, length, m_layerMask);
            if (isHit)
            {
                vectors.Add(border.m_bottom);
                distances.Add(hit.distance);
            }
        }
        r = Camera.main.ScreenPointToRay(abovePoint);
        if (!Physics.Raycast(r, 500f, m_layerMask))
        {
            Vector3 line = bombPosition - border.m_top;
            float length = Vector3.Distance(bombPosition, border.m_top);
            bool isHit = Physics.Raycast(border.m_top, line.normalized, out hit, length, m_layerMask);
            if (isHit)
            {
                vectors.Add(border.m_top);
                distances.Add(hit.distance);
            }
        }
        r = Camera.main.ScreenPointToRay(rightPoint);
        if (!Physics.Raycast(r, 500f, m_layerMask))
        {
            Vector3 line = bombPosition - border.m_left;
            float length = Vector3.Distance(bombPosition, border.m_left);
            bool isHit = Physics.Raycast(border.m_left, line.normalized, out hit, length, m_layerMask);
            if (isHit)
            {
                vectors.Add(border.m_left);
                distances.Add(hit.distance);
            }
        }
        r = Camera.main.ScreenPointToRay(leftPoint);
        if (!Physics.Raycast(r, 500f, m_layerMask))
        {
            Vector3 line = bombPosition - border.m_right;
            float length = Vector3.Distance(bombPosition, border.m_right);
            bool isHit = Physics.Raycast(border.m_right, line.normalized, out hit, length, m_layerMask);
            if (isHit)
            {
                vectors.Add(border.m_right);
                distances.Add(hit.distance);
            }
        }

        // The strict comparison keeps the earliest candidate on ties, in the order bottom, top,
        // left, right.
        int maxIndex = 0;
        float distance = 0;
        for (int i = 0; i < distances.Count; ++i)
        {
            if (distances[i] > distance)
            {
                distance = distances[i];
                maxIndex = i;
            }
        }
        if (distances.Count > 0)
        {
            position = vectors[maxIndex];
            return true;
        }

        return false;
    }
    /// <summary>
    /// Casts from center toward both ends and returns false when both hit. A hit toward down sets
    /// state 1 and a positive move of length minus hit distance; a hit toward up sets state 2 with
    /// the negative of that amount. With length 1 and a hit at 0.3 toward down, move is 0.7; with
    /// no hit, state and move stay 0.
    /// </summary>
    public bool checkSegment(Vector3 center, Vector3 down, Vector3 up, out float move, out int state)
    {
        state = 0;
        move = 0;

        RaycastHit hit;
        Vector3 line = down - center;
        float length = Vector3.Distance(center, down);
        bool isHitDown = Physics.Raycast(center, line.normalized, out hit, length, m_layerMask);
        RaycastHit upHit;
        Vector3 line2 = up - center;
        float length2 = Vector3.Distance(center, up);
        bool isHitUp = Physics.Raycast(center, line2.normalized, out upHit, length2, m_layerMask);

        if (isHitDown && isHitUp)
            return false;

        if (isHitDown)
        {
            state = 1;
            float moveLength = length - hit.distance;
            move += moveLength;
        }
        else if (isHitUp)
        {
            state = 2;
            float moveLength = length2 - upHit.distance;
            move -= moveLength;
        }

        return true;
    }
    /// <summary>
    /// Probes the vertical, horizontal and two diagonal segments through the bomb. The first
    /// segment blocked at both ends returns false with isIntersect still true. Otherwise position
    /// becomes the bomb position plus the summed correction, and isIntersect is false only when no
    /// segment hit.
    /// </summary>
    public bool checkPosition(Bomb bomb, float sizeFactor, float diagonalResizeFactor, ref Vector3 position, out bool isIntersect, bool draw=false)
    {
        position = bomb.transform.position;
        GKitUtils.BorderRect border = GKitUtils.getInstance().getBorder(bomb.Renderer.bounds, position, sizeFactor);

        float x = 0;
        float y = 0;
        bomb.getSize(out x, out y);
        // Diagonal end points lie widthDiagonal in x from the left or right border point and
        // heightDiagonal in y from the bottom or top one. A 2 by 1 size with factor 0.9 gives 1.8
        // and 0.9.
        float widthDiagonal = x * diagonalResizeFactor;
        float heightDiagonal = y * diagonalResizeFactor;

        Vector3 diagonal1 = border.m_bottom;
        diagonal1.x = border.m_left.x + widthDiagonal;
        diagonal1.y += heightDiagonal;

        Vector3 diagonal2 = border.m_top;
        diagonal2.x = border.m_right.x - widthDiagonal;
        diagonal2.y -= heightDiagonal;

        Vector3 diagonal3 = border.m_bottom;
        diagonal3.x = border.m_right.x - widthDiagonal;
        diagonal3.y += heightDiagonal;

        Vector3 diagonal4 = border.m_top;
        diagonal4.x = border.m_left.x + widthDiagonal;
        diagonal4.y -= heightDiagonal;

        // Draws debug lines only; it has no effect on the result.
        if (draw)
        {
            DebugDrawer.getInstance().addLine(border.m_bottom, border.m_top);
            DebugDrawer.getInstance().addLine(border.m_left, border.m_right);
            DebugDrawer.getInstance().addLine(diagonal1, diagonal2);
            DebugDrawer.getInstance().addLine(diagonal3, diagonal4);
        }
        float move;
        Vector3 direction = new Vector3();
        isIntersect = true;

        int bi;
        if (!checkSegment(position, border.m_bottom, border.m_top, out move, out bi))
            return false;
        // A hit toward the bottom gives a positive move, shifting position toward the top along y.
        direction.y += move;
        int lr;
        if (!checkSegment(position, border.m_left, border.m_right, out move, out lr))
            return false;
        direction.x += move;

        int d1d2;
        if (checkSegment(position, diagonal1, diagonal2, out move, out d1d2))
        {
            // Diagonal corrections apply only when neither axis probe hit: this one subtracts move
            // from both y and x.
            if (bi == 0 && lr == 0)
            {
                direction.y -= move;
                direction.x -= move;
            }
        }
        else
            return false;
        int d3d4;
        if (checkSegment(position, diagonal3, diagonal4, out move, out d3d4))
        {
            // The second diagonal subtracts move from y and adds it to x.
            if (bi == 0 && lr == 0)
            {
                direction.y -= move;
                direction.x += move;
            }
        }
        else
            return false;
        // Placement counts as clear only when all four probes reported state 0.
        if (bi == 0 && lr == 0 && d1d2 == 0 && d3d4 == 0)
            isIntersect = false;
        position = bomb.transform.position + direction;
        return true;
    }
}
