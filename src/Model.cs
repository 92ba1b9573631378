/// <summary>
/// Per-model movement and death settings. The class stores values and does no range checks.
/// </summary>
public class Model {
    public int iModel;
    public float fRadius;
    public float fMoveSpeed;
    public float fChaseSpeed;
    public int iMatrType;
    public int iDieType;
    public int iDieVisual;
    public float fDieDist;
}
