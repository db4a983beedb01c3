/*
 * Paints onto a nail texture from mouse input, blending a brush into a full-resolution color
 * texture and a half-resolution glitter mask. Start gives each of five finger objects its own
 * copies of both textures, and SetNokatZaFrabanje picks which pair is edited by loading their
 * pixels into arrayFarbe and arrayFarbeMaskaSljokice. Each frame Update raycasts the cursor onto a
 * nail, turns the hit UV into a texel, and stamps the brush at one or more texel positions through
 * NamestiListuBojaZaTexturu. It then writes both arrays back with SetPixels32 and Apply. A
 * finished stroke pushes copies of both textures onto parallel bounded undo stacks that UndoAction
 * pops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Farbanje : MonoBehaviour
{
    public Camera kamera;
    /// <summary>
    /// Public static, so every instance and outside code share one value.
    /// </summary>
    public static bool isInFarbanjeMode = true;
    private bool isDrawSomething = false;
    private bool isRemoveSomething = false;
    public Texture2D teksturaFarbe;
    public Texture2D teksturaFarbeOld;
    public Texture2D teksturaFarbeClear;
    public Texture2D teksturaFarbeMaskaSljokice;
    public Texture2D teksturaFarbeClearMaskaSljokice;

    /// <summary>
    /// Undo snapshots of the color texture, oldest first; the bottom entry is a baseline taken when
    /// a nail is selected or cleared, and the list never grows past maxUndo.
    /// </summary>
    public List<Texture2D> listUndo = new List<Texture2D>();
    /// <summary>
    /// Parallel undo stack for the glitter mask, pushed and popped together with listUndo.
    /// </summary>
    public List<Texture2D> listUndoMaskaSljokice = new List<Texture2D>();
    private int maxUndo = 5;
    private Point dimenzijeFarbe;
    private int indexPiksela;

    public Texture2D teksturaCetkice;
    private Point dimenzijeCetkice;
    private int poluvisinaCetkice;
    private int polusirinaCetkice;
    /// <summary>
    /// Brush extent around the stamp point, clipped per stamp so the square never reaches past the
    /// texture edges.
    /// </summary>
    private int cetMaxDole, cetMaxGore, cetMaxLevo, cetMaxDesno;
    /// <summary>
    /// Flat index of the brush center in arrayCetkice; brush offsets (brX, brY) are added to it as
    /// brY * width + brX.
    /// </summary>
    private int cetIndexCentra;
    public bool sprejCetkica, parametarskaCetkica;
    public bool promenjeniParametri;
    public byte intenzitetAlfe;
    public int poludimenzija;
    /// <summary>
    /// Full brush radius; the tapering of the parametric brush grows poludimenzija toward this
    /// value and shrinks it toward 5.
    /// </summary>
    private int poludimenzijaMax;
    public Color32 bojaAlfe;
    public AnimationCurve fallofKriva = new AnimationCurve(new Keyframe(0.0f, 1.0f), new Keyframe(0.5f, 0.8f), new Keyframe(1.0f, 0.0f));
    public AnimationCurve fallofKrivaSprej = new AnimationCurve(new Keyframe(0.0f, 1.0f), new Keyframe(0.36f, 0.28f), new Keyframe(1.0f, 0.0f));
    private float stdDev;
    /// <summary>
    /// Texel of the last stamp; (0,0) is the reset value after release or a miss, and
    /// NamestiListuTacakaZaFarbanje then paints a single point instead of a line.
    /// </summary>
    Point texPozicijaOld = new Point(0, 0);

    Color32[] arrayFarbeMaskaSljokice, arrayFarbe, arrayCetkice;

    Color32 bojaFarbe, bojaCetkice, bojaNova;
    int alfa1, alfa2;

    RaycastHit pogodak;
    Renderer rendererPogodak;
    MeshCollider colliderPogodak;
    Point texPozicija;
    Vector3 prethodnaPozicija = Vector3.zero;
    Vector3 lastDirection = Vector3.zero;
    int brX, brY, brInd;
    int recAlfa;
    float lastDistance = 0;
    int countFrame;
    public Renderer rendererTrenutnogNokta;
    /// <summary>
    /// When this equals "glitter" strokes add alpha to the mask in black; any other value removes
    /// mask alpha in white.
    /// </summary>
    public string lakType = "glitter";//svejedno samo da ne bi bilo null

    /// <summary>
    /// Cell coordinates inside the stamp atlas, read only when isTackastaPecat is set.
    /// </summary>
    public int stikerX;
    public int stikerY;

    public bool teksturaSaBojenjem;
    public bool isTackastaPecat;
    /// <summary>
    /// Brush texture downsampling factor: only every scaleTex-th row and column is kept.
    /// </summary>
    public int scaleTex = 2;

    int suzenjeNaKraju = 1;
    int suzenjeNaPocetku = 1;

    public List<Texture2D> listTexture; 
    public List<Texture2D> listTextureMaskaSljokice;
    /// <summary>
    /// Step counter that paces the size changes of the tapering parametric brush; reset to 0 on
    /// each press.
    /// </summary>
    int prored;

    void Awake() {
    
    }
    // Use this for initialization
    void Start()
    {
        // Five entries, one per finger; list index i belongs to the object Parser returns for i +
        // 1.
        listTexture = new List<Texture2D>();
        listTextureMaskaSljokice = new List<Texture2D>();

        for (int i = 0; i < 5; i++)
        {
            listTexture.Add(Instantiate(teksturaFarbe));
            listTextureMaskaSljokice.Add(Instantiate(teksturaFarbeMaskaSljokice));

          
            Parser.getSakaObject(i + 1).GetComponent<NokatBase>().SetTexCrtanje(listTexture[i]);
            Parser.getSakaObject(i + 1).GetComponent<NokatBase>().SetTexMaskaSljokice(listTextureMaskaSljokice[i]);

        }

        // Blank templates copied from the inspector textures before any painting, reused by Clear
        // and ResetTexture.
        teksturaFarbeClear  = Instantiate(teksturaFarbe);
        teksturaFarbeClearMaskaSljokice = Instantiate(teksturaFarbeMaskaSljokice);
        // The inspector radius becomes the taper maximum until SetBrush changes it.
        poludimenzijaMax = poludimenzija;
    }

    //Temp: poziva se kad se pokrece unity ali ne u igrici
    public void LoadTextureFromHand() {
        // Rebuilds both lists from the textures the five finger objects already hold, so no new
        // textures are created here.
        Debug.Log("LoadTextureFromHand");
        listTexture.Clear();
        listTextureMaskaSljokice.Clear();
        for (int i = 1; i <= 5; i++)
        {
            GameObject go = Parser.getSakaObject(i);
            listTexture.Add(go.GetComponent<NokatBase>().GetTexCrtanje());
            listTextureMaskaSljokice.Add(go.GetComponent<NokatBase>().GetTexMaskaSljokice());
        }
    }

    /// <summary>
    /// Destroys every per-finger texture, recreates all five from the blank templates and rebinds
    /// them to the fingers.
    /// </summary>
    public void ResetTexture()
    {
        for (int i = 0; i < listTexture.Count; i++)
        {
            Destroy(listTexture[i]);
            Destroy(listTextureMaskaSljokice[i]);
        }
        listTexture.Clear();
        listTextureMaskaSljokice.Clear();
        for (int i = 0; i < 5; i++)
        {
            listTexture.Add(Instantiate(teksturaFarbeClear));
            listTextureMaskaSljokice.Add(Instantiate(teksturaFarbeClearMaskaSljokice));

            Parser.getSakaObject(i + 1).GetComponent<NokatBase>().SetTexCrtanje(listTexture[i]);
            Parser.getSakaObject(i + 1).GetComponent<NokatBase>().SetTexMaskaSljokice(listTextureMaskaSljokice[i]);

        }
        // lastPrstPresed is 1-based while the lists are 0-based, so finger 1 selects index 0.
        SetNokatZaFrabanje(Parser.lastPrstPresed - 1);
    }
    // postavlja nokat na kome se farba, prosledjuje mu se indeks prsta u nizu
    public void SetNokatZaFrabanje(int index)
    {
        // Must run before painting: it fills the pixel arrays, texture size and brush that Update
        // relies on.
        teksturaFarbe = listTexture[index];
        teksturaFarbeMaskaSljokice = listTextureMaskaSljokice[index];
        arrayFarbe = null;
        arrayFarbeMaskaSljokice = null;
        UcitajFarbu();
        UcitajCetkicu();
        Destroy(teksturaFarbeOld);
        // Keeps a pixel copy of the texture as it was when the nail was selected; the previous
        // copy is destroyed first so switching nails does not pile up textures.
        teksturaFarbeOld = new Texture2D(teksturaFarbe.width, teksturaFarbe.height);
        teksturaFarbeOld.SetPixels32(teksturaFarbe.GetPixels32());
        teksturaFarbeOld.Apply(false);
        isRemoveSomething = false;
        for (int i = 0; i < listUndo.Count; i++)
        {
            Destroy(listUndo[i]);
        }
        listUndo.Clear();
        for (int i = 0; i < listUndoMaskaSljokice.Count; i++)
        {
            Destroy(listUndoMaskaSljokice[i]);
        }
        listUndoMaskaSljokice.Clear();
        // After the stacks are emptied this snapshot becomes the only entry, so undo cannot go
        // back past the state the nail was selected in.
        PushToUndo();
        SC.menuManager.undoBtn.SetActive(false);
    }

    /// <summary>
    /// Indices outside either list are ignored; a valid pair replaces the target entries with fresh
    /// copies of the source pair.
    /// </summary>
    public void CopyDizajn(int from, int to) {
        
        if (from < listTexture.Count && from >= 0 && to < listTexture.Count && to >= 0)
        {
            listTexture[to] = Instantiate(listTexture[from]);
            listTextureMaskaSljokice[to] = Instantiate(listTextureMaskaSljokice[from]);
        }
    }

    public void Clear()
    {
        // Copies the blank template pixels into the working arrays and textures, then resets undo
        // to a single blank baseline.
        arrayFarbe = null;
        arrayFarbe = teksturaFarbeClear.GetPixels32();
        teksturaFarbe.SetPixels32(arrayFarbe);
        teksturaFarbe.Apply(false, false);

        arrayFarbeMaskaSljokice = null;
        arrayFarbeMaskaSljokice = teksturaFarbeClearMaskaSljokice.GetPixels32();
        teksturaFarbeMaskaSljokice.SetPixels32(arrayFarbeMaskaSljokice);
        teksturaFarbeMaskaSljokice.Apply(false, false);

        isRemoveSomething = false;
        for (int i = 0; i < listUndo.Count; i++)
        {
            Destroy(listUndo[i]);
        }
        listUndo.Clear();
        for (int i = 0; i < listUndoMaskaSljokice.Count; i++)
        {
            Destroy(listUndoMaskaSljokice[i]);
        }
        listUndoMaskaSljokice.Clear();
        PushToUndo();
        SC.menuManager.undoBtn.SetActive(false);
    }

    /// <summary>
    /// Drops the newest snapshot unless only the baseline is left, then restores whatever is now on
    /// top; with one entry it just reapplies the baseline.
    /// </summary>
    public void UndoAction()
    {
        //Farba
        if (listUndo.Count > 0)
        {
            if (listUndo.Count > 1)
            {
                Destroy(listUndo[listUndo.Count - 1]);
                listUndo.RemoveAt(listUndo.Count - 1);
                // Only the baseline remains, so the button is hidden and further undo does nothing
                // new.
                if (listUndo.Count == 1)
                    SC.menuManager.undoBtn.SetActive(false);
            }

            if (listUndo.Count > 0) {
                Texture2D preTexture = listUndo[listUndo.Count - 1];

                // The working array is replaced too, so the next stroke blends over the restored
                // pixels and not the undone ones.
                arrayFarbe = null;
                arrayFarbe = preTexture.GetPixels32();
                teksturaFarbe.SetPixels32(arrayFarbe);
                teksturaFarbe.Apply(false, false);
            }
        }

        //Maska sljokica
        if (listUndoMaskaSljokice.Count > 0)
        {
            if (listUndoMaskaSljokice.Count > 1)
            {
                Destroy(listUndoMaskaSljokice[listUndoMaskaSljokice.Count - 1]);
                listUndoMaskaSljokice.RemoveAt(listUndoMaskaSljokice.Count - 1);
            }
           
            // The mask stack is popped on its own count, the same way as the color stack.
            if (listUndoMaskaSljokice.Count > 0)
            {
                Texture2D preTexture = listUndoMaskaSljokice[listUndoMaskaSljokice.Count - 1];

                arrayFarbeMaskaSljokice = null;
                arrayFarbeMaskaSljokice = preTexture.GetPixels32();
                teksturaFarbeMaskaSljokice.SetPixels32(arrayFarbeMaskaSljokice);
                teksturaFarbeMaskaSljokice.Apply(false, false);
            }
        }
    }

    /// <summary>
    /// Both stacks drop their oldest entry once they hold maxUndo (5) items, so at most five
    /// snapshots of each texture exist.
    /// </summary>
    private void PushToUndo()
    {
        Debug.Log("PushToUndo");

        //Farba
        if (listUndo.Count == maxUndo)
        {
            // Set when the oldest snapshot is dropped; SetNokatZaFrabanje and Clear reset it.
            isRemoveSomething = true;
            Destroy(listUndo[0]);
            listUndo.RemoveAt(0);
        }
      
        // Instantiate makes a separate texture copy, so later Apply calls on teksturaFarbe leave
        // the snapshot unchanged.
        Texture2D undoTexture = Instantiate(teksturaFarbe);
        listUndo.Add(undoTexture);


        ////Maska sljokica
        if (listUndoMaskaSljokice.Count == maxUndo)
        {
            Destroy(listUndoMaskaSljokice[0]);
            listUndoMaskaSljokice.RemoveAt(0);
        }

        undoTexture = Instantiate(teksturaFarbeMaskaSljokice);
        listUndoMaskaSljokice.Add(undoTexture);
    }

    // Update is called once per frame
    void Update()
    {
        // Painting runs only in edit mode, with the "LAKOVI" menu category open, and when the
        // click was not taken by the GUI.
        if (!GlobalVariables.isInEditMode || SC.menuManager.currentCategory != "LAKOVI" || GlobalVariables.clickedOnGUI)
            return;

        // Brush setters only raise this flag; the brush array is rebuilt here before the next
        // stamp uses it.
        if (promenjeniParametri)
        {
            UcitajCetkicu();
            promenjeniParametri = false;
        }
        if (Input.GetMouseButtonDown(0))
        {
            // Press: restarts taper pacing and, for the parametric brush, starts the stroke at
            // radius 4.
            prored = 0;
            if (parametarskaCetkica) {
                poludimenzija = 4;
                UcitajCetkicu();
            }

            isDrawSomething = false;
            prethodnaPozicija = Input.mousePosition;
            // Records the pressed texel as the line start for the drag branch.
            if (PronadjiTackuSudara(Input.mousePosition))
            {
                texPozicijaOld = texPozicija;
            }
          
            if (Vector2.Distance(prethodnaPozicija, Input.mousePosition) < Screen.width / 200 && PronadjiTackuSudara(Input.mousePosition) && !isDrawSomething)
            {
                if (parametarskaCetkica)
                {
                    poludimenzija = poludimenzijaMax;
                    UcitajCetkicu();
                }
                  
                // The same point is stamped five times, so brush alpha adds up; a brush texel of
                // alpha 50 over empty paint reaches 250.
                int n = 5;
                Point[] arrayPozicija = new Point[n];
                for (int i = 0; i < n; i++ )
                {
                    arrayPozicija[i] = texPozicija;
                }

                NamestiListuBojaZaTexturu(arrayPozicija, n, false);
                //iscrtavanje obicne farbe preko
                teksturaFarbeMaskaSljokice.SetPixels32(arrayFarbeMaskaSljokice);
                teksturaFarbeMaskaSljokice.Apply(false, false);
                // Rebinds the textures to the nail that the last raycast hit, which can be a
                // different finger than before.
                rendererTrenutnogNokta.gameObject.GetComponent<NokatBase>().SetTexMaskaSljokice(teksturaFarbeMaskaSljokice);

                //nakon farbice
                teksturaFarbe.SetPixels32(arrayFarbe);
                teksturaFarbe.Apply(false, false);
                rendererTrenutnogNokta.gameObject.GetComponent<NokatBase>().SetTexCrtanje(teksturaFarbe);
                isDrawSomething = true;
            }
        
        }

        else if (Input.GetMouseButtonUp(0))
        {
            // Release with the parametric brush: steps back along the last drag direction from up
            // to 16 units past the last cursor position, one unit per miss, until the ray hits the
            // nail.
            if (parametarskaCetkica)
            {
                Ray2D lastRay = new Ray2D(prethodnaPozicija, lastDirection);
                lastDistance = Mathf.Clamp(lastDistance, 0, 16); 
                suzenjeNaKraju =  4 - (int)lastDistance / 8;
              
                suzenjeNaKraju = 1;
                while (lastDistance > 0)
                {
                    prethodnaPozicija = lastRay.GetPoint(lastDistance);
                   
                    if (PronadjiTackuSudara(prethodnaPozicija))
                    {
                       
                        // A line end is painted only if the texel differs from the last stamp; the
                        // end flag makes each point shrink the radius.
                        if (texPozicijaOld.x != texPozicija.x || texPozicijaOld.y != texPozicija.y)
                        {
                            Point[] arrayPozicija = NamestiListuTacakaZaFarbanje();
                            int n = arrayPozicija.Length;
                            NamestiListuBojaZaTexturu(arrayPozicija, n, true);
                            //nakon farbice 1.
                            teksturaFarbe.SetPixels32(arrayFarbe);
                            teksturaFarbe.Apply(false, false);
                            rendererTrenutnogNokta.gameObject.GetComponent<NokatBase>().SetTexCrtanje(teksturaFarbe);

                            //nakon farbice 2.
                            teksturaFarbeMaskaSljokice.SetPixels32(arrayFarbeMaskaSljokice);
                            teksturaFarbeMaskaSljokice.Apply(false, false);
                            rendererTrenutnogNokta.gameObject.GetComponent<NokatBase>().SetTexMaskaSljokice(teksturaFarbeMaskaSljokice);
                        }
                        
                
                        // One hit is enough; setting the distance to zero ends the search.
                        lastDistance = 0;
                    }
                    else
                    {
                        lastDistance--;
                    }
                }
            }
       
            // Clears the line start so the next stroke does not connect to this one.
            texPozicijaOld = new Point(0, 0);
            // Only strokes that actually painted are pushed, so a click on empty space adds no
            // undo step.
            if (isDrawSomething)
            {
                PushToUndo();
                SC.menuManager.undoBtn.SetActive(true);
            }
          
        }

        else if (Input.GetMouseButton(0) && Vector2.Distance(prethodnaPozicija, Input.mousePosition) > Screen.width / 200)
        {
            // Kept for the release branch, which extends the stroke along this direction and
            // length.
            lastDirection = Input.mousePosition - prethodnaPozicija;
            float distance = Vector2.Distance(prethodnaPozicija, Input.mousePosition);

            prethodnaPozicija = Input.mousePosition;
            if (PronadjiTackuSudara(Input.mousePosition))
            {
               
                // Skipped when the cursor stays on the same texel, so slow moves do not restamp
                // the same spot.
                if (texPozicijaOld.x != texPozicija.x || texPozicijaOld.y != texPozicija.y)
                {
                    if (parametarskaCetkica || sprejCetkica)
                    {
                        // Parametric and spray brushes fill the gap to the previous texel with
                        // evenly spaced points for a continuous line.
                        Point[] arrayPozicija = NamestiListuTacakaZaFarbanje();
                        int n = arrayPozicija.Length;

                        NamestiListuBojaZaTexturu(arrayPozicija, n, false);

                        //nakon farbice 1.
                        teksturaFarbe.SetPixels32(arrayFarbe);
                        teksturaFarbe.Apply(false, false);
                        isDrawSomething = true;
                        rendererTrenutnogNokta.gameObject.GetComponent<NokatBase>().SetTexCrtanje(teksturaFarbe);

                        //nakon farbice 2.
                        teksturaFarbeMaskaSljokice.SetPixels32(arrayFarbeMaskaSljokice);
                        teksturaFarbeMaskaSljokice.Apply(false, false);
                        rendererTrenutnogNokta.gameObject.GetComponent<NokatBase>().SetTexMaskaSljokice(teksturaFarbeMaskaSljokice);
                        // Updated only after painting, so the next segment starts where this one
                        // ended.
                        texPozicijaOld = texPozicija;
                        lastDistance = distance;
                    }
                    else
                    {
                        //ovo je flat mod
                        if (Vector2.Distance(new Vector2(texPozicijaOld.x, texPozicijaOld.y), new Vector2(texPozicija.x, texPozicija.y))
                           >  dimenzijeCetkice.x * 1.15f)
                        {
                            // Flat brush: a five-times stamp is placed only after the texel moved
                            // more than 1.15 brush widths (e.g. over 73.6 texels for a 64-wide
                            // brush), which keeps the stamps apart.
                            int n = 5;
                            Point[] arrayPozicija = new Point[n];
                            for (int i = 0; i < n; i++)
                            {
                                arrayPozicija[i] = texPozicija;
                            }
                            NamestiListuBojaZaTexturu(arrayPozicija, n, false);

                            //nakon farbice 1.
                            teksturaFarbe.SetPixels32(arrayFarbe);
                            teksturaFarbe.Apply(false, false);
                            isDrawSomething = true;
                            rendererTrenutnogNokta.gameObject.GetComponent<NokatBase>().SetTexCrtanje(teksturaFarbe);

                            //nakon farbice 2.
                            teksturaFarbeMaskaSljokice.SetPixels32(arrayFarbeMaskaSljokice);
                            teksturaFarbeMaskaSljokice.Apply(false, false);
                            rendererTrenutnogNokta.gameObject.GetComponent<NokatBase>().SetTexMaskaSljokice(teksturaFarbeMaskaSljokice);

                            texPozicijaOld = texPozicija;
                            lastDistance = distance;
                        }
                    }
                }
            }
            else
            {
                 // A miss breaks the line, so re-entering the nail starts a new segment instead of
                 // bridging across.
                 texPozicijaOld = new Point(0,0);
            }

        }

        else if (Input.GetMouseButton(0) && sprejCetkica)
        {
            // Holding the spray still paints one dab every second frame, so the spot keeps
            // building up.
            if (PronadjiTackuSudara(Input.mousePosition))
            {
                countFrame++;
                if (countFrame == 2)
                {
                    countFrame = 0;

                    //treba da se nacrta mrlja i bez drag 
                    int n = 1;
                    Point[] arrayPozicija = new Point[n];
                    for (int i = 0; i < n; i++)
                    {
                        arrayPozicija[i] = texPozicija;
                    }
                    NamestiListuBojaZaTexturu(arrayPozicija, n, false);

                    //nakon farbice 1.
                    teksturaFarbe.SetPixels32(arrayFarbe);
                    teksturaFarbe.Apply(false, false);
                    isDrawSomething = true;
                    rendererTrenutnogNokta.gameObject.GetComponent<NokatBase>().SetTexCrtanje(teksturaFarbe);

                    //nakon farbice 2.
                    teksturaFarbeMaskaSljokice.SetPixels32(arrayFarbeMaskaSljokice);
                    teksturaFarbeMaskaSljokice.Apply(false, false);
                    rendererTrenutnogNokta.gameObject.GetComponent<NokatBase>().SetTexMaskaSljokice(teksturaFarbeMaskaSljokice);
                }

            }
        }
     }

    /// <summary>
    /// Splits the segment from texPozicijaOld to texPozicija into steps of poludimenzija / razmak
    /// texels; e.g. radius 16 with razmak 8 gives a 2-texel step, and a 9-texel segment gives N =
    /// 4: points at 2, 4 and 6 texels, then the end point.
    /// </summary>
    private Point[] NamestiListuTacakaZaFarbanje() {

        float razdaljina = Vector2.Distance(new Vector2(texPozicijaOld.x, texPozicijaOld.y), new Vector2(texPozicija.x, texPozicija.y));
        float razmak = 8;
        // Spray uses the densest spacing (step = radius / 3), and radius 40 uses radius / 5.
        if (sprejCetkica) razmak = 3;
        else if (poludimenzija == 40) {
            razmak = 5;
        }

        int N = (int)(Mathf.Floor(razdaljina / (poludimenzija / razmak)));
        Point[] arrayPozicija;
        // Either old coordinate being zero counts as no previous point, including the (0,0) reset
        // value.
        if (N > 0 && texPozicijaOld.x != 0 && texPozicijaOld.y != 0)
        {
            arrayPozicija = new Point[N];
            for (int i = 1; i < N; i++)
            {
                Vector2 curTexPozicijaVect = Vector2.Lerp(new Vector2(texPozicijaOld.x, texPozicijaOld.y), new Vector2(texPozicija.x, texPozicija.y), i * (poludimenzija / razmak) / razdaljina);
                arrayPozicija[i - 1] = new Point((int)Mathf.Floor(curTexPozicijaVect.x), (int)Mathf.Floor(curTexPozicijaVect.y));
            }
            // The last point is always the current texel, so the line ends exactly under the
            // cursor.
            arrayPozicija[N - 1] = texPozicija;
        }
        else
        {
            N = 1;
            arrayPozicija = new Point[N];
            arrayPozicija[0] = texPozicija;
        }
        return arrayPozicija;
    }

    /// <summary>
    /// Blends the current brush into arrayFarbe and arrayFarbeMaskaSljokice at each of the first n
    /// positions; textures are written by the caller.
    /// </summary>
    private void NamestiListuBojaZaTexturu(Point[] arrayOfPozicije, int n, bool isEndOfLine)
    {
        for (int k = 0; k < n; k++)
        {
            if (parametarskaCetkica)
            {
                if (isEndOfLine)
                {
                    //DEBLJANJE I SUZIVANJE NA KRAJU
                    int sirinaCrteKraj = 1;
                    // End taper: prored alternates so the radius drops by suzenjeNaKraju every
                    // other point, never below 5.
                    if (prored > sirinaCrteKraj) prored = 0; else prored++;
                    if (poludimenzija != 5 && prored == sirinaCrteKraj) {
                        poludimenzija -= suzenjeNaKraju;
                         if (poludimenzija < 5) poludimenzija = 5;
                         UcitajCetkicu();
                    }
                }
                else
                {
                    //DEBLJANJE I SUZIVANJE NA POCETKU
                    int sirinaCrteStart = 50 / poludimenzija;
                    if (prored > sirinaCrteStart) prored = 0; else prored++;
                    if (poludimenzija != poludimenzijaMax && prored == sirinaCrteStart)
                    {
                        poludimenzija += suzenjeNaPocetku;
                        if (poludimenzija > poludimenzijaMax) poludimenzija = poludimenzijaMax;
                        UcitajCetkicu();
                    }
               }
            }
            
            texPozicija = arrayOfPozicije[k];
            // Row-major index into the full-resolution paint array.
            indexPiksela = texPozicija.x + texPozicija.y * dimenzijeFarbe.x;

            // The mask has half the width and height; for a 512-wide texture, texel (10, 21) maps
            // to 5 + 10 * 256 = 2565.
            int indexPikselaMaskaSljokica = texPozicija.x / 2 + texPozicija.y / 2 * dimenzijeFarbe.x / 2;

            //kako cetkica ne bi islo u vise
            cetMaxLevo = texPozicija.x >= polusirinaCetkice ? polusirinaCetkice : texPozicija.x;
            // Clipping example: at x = 3 with half width 10 only 3 texels go left; in a 512-wide
            // texture at x = 505 only 512 - 1 - 505 = 6 go right.
            cetMaxDole = texPozicija.y >= poluvisinaCetkice ? poluvisinaCetkice : texPozicija.y;
            int dimenzijaSlike_Pozicija = dimenzijeFarbe.x - 1 - texPozicija.x;
            cetMaxDesno = dimenzijaSlike_Pozicija >= polusirinaCetkice ? polusirinaCetkice : dimenzijaSlike_Pozicija;
            dimenzijaSlike_Pozicija = dimenzijeFarbe.y - 1 - texPozicija.y;
            cetMaxGore = dimenzijaSlike_Pozicija >= poluvisinaCetkice ? poluvisinaCetkice : dimenzijaSlike_Pozicija;

            //crta jednu kvadraticnu cetkicu , zatim presipa iz nove u staru 
            for (brX = -cetMaxLevo; brX < cetMaxDesno + 1; brX++)
            {
                for (brY = -cetMaxDole; brY < cetMaxGore + 1; brY++)
                {
                    brInd = indexPiksela + brY * dimenzijeFarbe.x + brX;

                    bojaFarbe = arrayFarbe[brInd];
                    bojaCetkice = arrayCetkice[cetIndexCentra + brY * dimenzijeCetkice.x + brX];

                    // Fully transparent pairs are skipped, which also keeps recAlfa from being
                    // zero in the divisions below.
                    if (bojaFarbe.a > 0 || bojaCetkice.a > 0)
                    {
                        // Color is the alpha-weighted average and alpha is the clamped sum; paint
                        // r = 255, a = 100 under brush r = 0, a = 50 gives r = 25500 / 150 = 170,
                        // a = 150.
                        recAlfa = bojaFarbe.a + bojaCetkice.a;
                        bojaNova.a = (byte)Mathf.Clamp((bojaFarbe.a + bojaCetkice.a), 0, 255);
                        bojaNova.r = (byte)((bojaFarbe.r * bojaFarbe.a + bojaCetkice.r * bojaCetkice.a) / recAlfa);
                        bojaNova.g = (byte)((bojaFarbe.g * bojaFarbe.a + bojaCetkice.g * bojaCetkice.a) / recAlfa);
                        bojaNova.b = (byte)((bojaFarbe.b * bojaFarbe.a + bojaCetkice.b * bojaCetkice.a) / recAlfa);
                        arrayFarbe[brInd] = bojaNova;
                    }

                    // Brush offsets are halved with integer division, which truncates toward zero,
                    // so offsets -1, 0 and 1 hit the same mask texel.
                    int indexDodatni = indexPikselaMaskaSljokica + brY / 2 * dimenzijeFarbe.x / 2 + brX / 2;
                    if (lakType == "glitter")
                    {
                        arrayFarbeMaskaSljokice[indexDodatni] = new Color32(0, 0, 0, (byte)Mathf.Clamp((arrayFarbeMaskaSljokice[indexDodatni].a + bojaCetkice.a), 0, 255));
                    }
                    else
                    {
                        arrayFarbeMaskaSljokice[indexDodatni] = new Color32(255, 255, 255, (byte)Mathf.Clamp((arrayFarbeMaskaSljokice[indexDodatni].a - bojaCetkice.a), 0, 255));
                    }
                }
            }
        }//for arrayPozicija
    }

    /// <summary>
    /// Caches the pixels and size of the selected textures; painting only touches these arrays
    /// until the caller writes them back.
    /// </summary>
    private void UcitajFarbu()
    {

        arrayFarbe = teksturaFarbe.GetPixels32();
        arrayFarbeMaskaSljokice = teksturaFarbeMaskaSljokice.GetPixels32();
        dimenzijeFarbe = new Point(teksturaFarbe.width, teksturaFarbe.height);
    }

    private void UcitajCetkicu()
    {
        // Procedural brush: a (2r+1)-square whose alpha is intenzitetAlfe times a falloff curve of
        // the distance from the center divided by r, so with intensity 255 the center gets 255 *
        // curve(0) = 255.
        if (parametarskaCetkica || sprejCetkica)
        {
            //sa mis u grid cetkice
            dimenzijeCetkice = new Point(2 * poludimenzija + 1, 2 * poludimenzija + 1);
            arrayCetkice = new Color32[(int)(Mathf.Pow(dimenzijeCetkice.x, 2))]; //vektor koji ucitava sliku u low res
            poluvisinaCetkice = poludimenzija;
            polusirinaCetkice = poludimenzija;
            cetIndexCentra = poludimenzija * dimenzijeCetkice.x + poludimenzija;
            for (brX = -poludimenzija ; brX < poludimenzija + 1; brX++)
            {
                for (brY = -poludimenzija; brY < poludimenzija + 1; brY++)
                {
                    stdDev = Mathf.Sqrt(Mathf.Pow(brX, 2) + Mathf.Pow(brY, 2)) / poludimenzija;
                    if (sprejCetkica)
                        alfa1 = (int)(intenzitetAlfe * fallofKrivaSprej.Evaluate(stdDev));
                    else
                        alfa1 = (int)(intenzitetAlfe * fallofKriva.Evaluate(stdDev));
                    // Every texel takes the brush color; only the alpha varies across the square.
                    bojaCetkice = bojaAlfe;
                    bojaCetkice.a = (byte)alfa1;
                    arrayCetkice[cetIndexCentra + brY * dimenzijeCetkice.x + brX] = bojaCetkice;
                }
            }
        }
        else
        {
            Color32[] arrayCetkiceVelika;
            // Flat brush: uses the whole brush texture, or with isTackastaPecat a single atlas
            // cell.
            if (!isTackastaPecat)
            {
                arrayCetkiceVelika = teksturaCetkice.GetPixels32();
                dimenzijeCetkice = new Point(teksturaCetkice.width, teksturaCetkice.height);
            }
            else
            {
            
                Color32[] temp = teksturaCetkice.GetPixels32();
                arrayCetkiceVelika = new Color32[127 * 127];
                dimenzijeCetkice = new Point(127, 127);
                
                //ucitava 127x127 dimenzije, iz atlsa
                for (int i = 0; i < 127; i++)
                {
                    for (int j = 0; j < 127; j++)
                    {
                        // Reads a 127x127 cell from a 1024-wide pixel array, starting at row (7 -
                        // stikerX) * 128 and column stikerY * 128.
                        arrayCetkiceVelika[(i) * 127 + j] = temp[((7 - stikerX) * 128 + i) * 1024 + (stikerY * 128 + j)];
                    }
                }
            }
            int sirinaCetkice = dimenzijeCetkice.x;
            int visinaCetkice = dimenzijeCetkice.y;
            int index = 0;
            // Keeps only the texels whose row and column index leave remainder scaleTex - 1; with
            // scale 2 a 128-wide brush keeps the 64 odd columns 1, 3, ..., 127.
            arrayCetkice = new Color32[(sirinaCetkice / scaleTex) * (visinaCetkice / scaleTex)];//vektor koji ucitava sliku u low res
            Debug.Log("lenght: " + arrayCetkice.Length);
            //ucitavaca piksele iz velike slike dimenzijom od dimenzija_cetkice, skida se visi sampling
            for (int j = 0; j < visinaCetkice; j++)
            {
                if (j % scaleTex == scaleTex - 1 || scaleTex == 1)//2,4
                {
                    for (int i = 0; i < sirinaCetkice; i++)
                    {
                        if (i % scaleTex == scaleTex - 1 || scaleTex == 1)//2,4
                        {
                            Color piksel = arrayCetkiceVelika[j * sirinaCetkice + i];
                            if (teksturaSaBojenjem)
                            {
                                // Texels close to white (every channel at least 0.95) keep their
                                // color; the others are multiplied by the brush color.
                                if (piksel.r < .95f || piksel.g < .95f || piksel.b < .95f)
                                {
                                    piksel = new Color(piksel.r * bojaAlfe.r / 255f, piksel.g * bojaAlfe.g / 255f, piksel.b * bojaAlfe.b / 255f, piksel.a);
                                }
                            }
                            arrayCetkice[index] = piksel;
                            index++;
                        }
                    }
                }
            }

            // The brush size becomes the downsampled size so the clipping and indexing in
            // NamestiListuBojaZaTexturu match arrayCetkice.
            dimenzijeCetkice = new Point(sirinaCetkice / scaleTex, visinaCetkice / scaleTex);
            Debug.Log("dimenzijeCetkice" + dimenzijeCetkice);
            // Half sizes are (size - 1) / 2 rounded down, e.g. 31 for a 64-texel side.
            poluvisinaCetkice = (int)Mathf.Floor((dimenzijeCetkice.y - 1) / 2);
            polusirinaCetkice = (int)Mathf.Floor((dimenzijeCetkice.x - 1) / 2);
            cetIndexCentra = (int)Mathf.Floor(dimenzijeCetkice.x * dimenzijeCetkice.y / 2);
        }

    }

    /// <summary>
    /// Ovo podesava racuna na kom skruzu je ucitao podatke u odnosu na model, i 
    /// koju tacku ucitanog skruza to odgovara
    /// </summary>
    private bool PronadjiTackuSudara(Vector3 rayVector)
    {

        // Only colliders on layer 8 are hit, up to 500 units from the camera.
        int layerMask = 1 << 8;//maska: debeli sloj je namesten da se namesti 8
        if (Physics.Raycast(kamera.ScreenPointToRay(rayVector), out pogodak, 500f, layerMask))
        {
            // The nail renderer is taken from the collider's grandparent and is the object the
            // painted textures are rebound to.
            rendererTrenutnogNokta = pogodak.collider.gameObject.transform.parent.parent.GetComponent<Renderer>();
            rendererPogodak = pogodak.collider.GetComponent<Renderer>();
            colliderPogodak = pogodak.collider.GetComponent<MeshCollider>();

            //treci uslov je da se ne dobije null, vec da mesh collider postoji kao caracteristika, nije toliko bitna provera
            if (rendererPogodak == null || rendererPogodak.sharedMaterial == null || colliderPogodak == null)
            {
                return false;
            }
       
        
            if (pogodak.transform.parent.name == "3MiddleFemaleAlmondNAIL_OBJ") {
                Debug.Log("Udaren: " + pogodak.transform.parent.name);
            }
            //stice se index texture na kome je pokazivac
            texPozicija = new Point((int)Mathf.Floor(pogodak.textureCoord.x * dimenzijeFarbe.x), (int)Mathf.Floor(pogodak.textureCoord.y * dimenzijeFarbe.y));
            indexPiksela = texPozicija.x + texPozicija.y * dimenzijeFarbe.x;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Blends a whole pattern cell over the selected nail at once: output texel (i, j) reads source
    /// pixel (paternY * 256 + i / 2, paternX * 256 + j / 2) from a 1024-wide array, so each source
    /// pixel covers 2x2 output texels.
    /// </summary>
    public void SetPatern(Texture2D teksturaPaterna, int paternX, int paternY, Color bojaPatern)
    {
        Debug.Log("Patern color: " + bojaPatern);
        Color32[] arrayCetkiceVelika = teksturaPaterna.GetPixels32();
        for (int i = 0; i < 512; i++)
        {
            for (int j = 0; j < 512; j++)
            {
                Color boja = arrayCetkiceVelika[(paternY * 256 + (i / 2)) * 1024 + (paternX * 256 + (j / 2))];
                // The pattern is tinted by multiplying each channel with bojaPatern, alpha kept.
                boja = new Color(boja.r * bojaPatern.r, boja.g * bojaPatern.g, boja.b * bojaPatern.b, boja.a);
                bojaFarbe = arrayFarbe[i * 512 + j];
                bojaCetkice = boja;

                // Three blend passes with alpha max pull the color toward the pattern: paint color
                // F at alpha 100 under pattern color B at alpha 200 gives (F + 2B) / 3 first, then
                // each pass moves halfway closer to B.
                for (int count = 0; count < 3; count++)
                {
                    if (bojaFarbe.a > 0 || bojaCetkice.a > 0)
                    {
                        recAlfa = bojaFarbe.a + bojaCetkice.a;
                        bojaNova.r = (byte)((bojaFarbe.r * bojaFarbe.a + bojaCetkice.r * bojaCetkice.a) / recAlfa);
                        bojaNova.g = (byte)((bojaFarbe.g * bojaFarbe.a + bojaCetkice.g * bojaCetkice.a) / recAlfa);
                        bojaNova.b = (byte)((bojaFarbe.b * bojaFarbe.a + bojaCetkice.b * bojaCetkice.a) / recAlfa);
                    }
                    else
                        recAlfa = 0;
                    alfa1 = bojaFarbe.a;
                    alfa2 = bojaCetkice.a;

                    /*Ima problema sa bojanjem nepoznata boja farbe na luku
                     * nevalja se bodraza, pa cu staviti umesto plusa max
                    */
                    bojaNova.a = (byte)Mathf.Max(alfa1, alfa2);
                    bojaFarbe = bojaNova;
                }
                arrayFarbe[i * 512 + j] = bojaNova;
                // Same halving as the brush mask index, written directly for a 256-wide mask.
                int indexDodatni = i / 2 * 256 + j / 2;
                if (lakType == "glitter")
                {
                    arrayFarbeMaskaSljokice[indexDodatni] = new Color32(0, 0, 0, (byte)Mathf.Clamp((arrayFarbeMaskaSljokice[indexDodatni].a + bojaCetkice.a), 0, 255));
                }
                else
                {
                    arrayFarbeMaskaSljokice[indexDodatni] = new Color32(255, 255, 255, (byte)Mathf.Clamp((arrayFarbeMaskaSljokice[indexDodatni].a - bojaCetkice.a), 0, 255));
                }
            }
        }
        //nakon farbice 1.
        teksturaFarbe.SetPixels32(arrayFarbe);
       
        teksturaFarbe.Apply(false, false);
       
        //nakon farbice 2.
        teksturaFarbeMaskaSljokice.SetPixels32(arrayFarbeMaskaSljokice);
        teksturaFarbeMaskaSljokice.Apply(false, false);
        // One pattern is one undo step.
        PushToUndo();
        SC.menuManager.undoBtn.SetActive(true);
        StartCoroutine(Refresh());
    }

    /// <summary>
    /// Poziva se u ChangeBrushConfig metodi
    /// </summary>
    /// <param name="colorAlfa"></param>
    public void SetBrush(Color32 colorAlfa)
    {

        bojaAlfe = colorAlfa;
        promenjeniParametri = true;
    }

    public void SetBrush(int poluDim)
    {
        poludimenzija = poluDim;
        poludimenzijaMax = poludimenzija;
        // Sets the start taper step, e.g. radius 20 grows by (20 + 5) / 10 = 2 per step.
        suzenjeNaPocetku = (poludimenzija + 5) / 10;
    }

    public void SetBrush(int poluDim, Color32 colorAlfa, AnimationCurve kriva)
    {
        SetBrush(poluDim);
        SetBrush(colorAlfa);
        if (kriva != null) fallofKriva = kriva;
    }

    /// <summary>
    /// Spray radius is fixed at 100 and intensity at full.
    /// </summary>
    public void SetSprejCetkicu()
    {
        parametarskaCetkica = false;
        sprejCetkica = true;
        intenzitetAlfe = 255;
        poludimenzija = 100;
        promenjeniParametri = true;
    }

    /// <summary>
    /// Sets full intensity and the given radius as the taper maximum; the brush is rebuilt on the
    /// next Update.
    /// </summary>
    public void SetParametarskuCetkicu(int size)
    {
        parametarskaCetkica = true;
        sprejCetkica = false;
        intenzitetAlfe = 255;
        SetBrush(size);
        promenjeniParametri = true;
    }

    /// <summary>
    /// Copies the paint texture, waits a frame, writes the copy back into texture and working
    /// array, waits another frame, then destroys the copy; it only acts when teksturaSaBojenjem is
    /// set.
    /// </summary>
    IEnumerator Refresh()
    {
        //zamenjuje se textura iz kamera rendera sa jos jednom istom, rendrelje iz koje se cita se promeni, ponovo se to isto zameni
        if (teksturaSaBojenjem) {
            Texture2D tempTeksturaFarbe = Instantiate(teksturaFarbe);
            yield return null;
            arrayFarbe = null;
            arrayFarbe = tempTeksturaFarbe.GetPixels32();
            teksturaFarbe.SetPixels32(arrayFarbe);
            teksturaFarbe.Apply(false, false);
            yield return null;
            Destroy(tempTeksturaFarbe);
        }
    }

    /// <summary>
    /// Turns on the tinted texture brush with the given downsampling factor; the brush is rebuilt
    /// on the next Update.
    /// </summary>
    public void SetTeksturaCetkicu(int scale)
    {
        teksturaSaBojenjem = true;
        parametarskaCetkica = false;
        sprejCetkica = false;
        intenzitetAlfe = 255;
        scaleTex = scale;
        promenjeniParametri = true;
        Debug.Log("SetTeksturaCetkicu " + scale);
        StartCoroutine(Refresh());
    }

}
