/*
 * Shows a scrollable highscore ranking with one tab per game mode, plus a line with the player's
 * own place and score. Awake turns the sample row into a hidden template, and Start selects the
 * first tab. Each tab click restarts two coroutines: one shows connection progress, and the other
 * waits for DalrilinHighscore.IsReady and then fills rows from DalrilinHighscore.Mode at that
 * tab's index. Rows are cloned from the template only when the ranking outgrows the rows already
 * present. Later fills reuse them, and they are trimmed when a shorter ranking arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DalrilinHighscoreHelper : MonoBehaviour
{
    public List<tk2dUIItem> modeTabs;
    public tk2dUIScrollableArea ranking;
    public tk2dUILayout sampleRow;
    public tk2dTextMesh player;
    public tk2dTextMesh status;

    public string columnPlace   = "Place";
    public string columnName    = "Name";
    public string columnScore   = "Score";

    public string playerPlacePrefix     = "You rank on";
    public string playerPlaceSuffix     = "place";
    public string playerScorePrefix     = "with highscore of";
    public string playerScoreSuffix     = "points";
    public Color playerPlaceColor       = Color.white;
    public Color playerScoreColor       = Color.white;

    /// <summary>
    /// Holds the exact delegates subscribed in OnEnable, in tab order, so OnDisable can unsubscribe
    /// the same instances; a freshly made lambda would not match and would stay attached.
    /// </summary>
    private readonly List<System.Action> _tabClickHandlers = new List<System.Action>();
    /// <summary>
    /// Status position as placed in the scene, recorded in Awake before any coroutine shifts it.
    /// </summary>
    private Vector3 _statusPosition;

    private void Awake()
    {
        player.text = string.Empty;
        status.text = string.Empty;
        _statusPosition = status.transform.localPosition;
        // The sample row is hidden and taken out of the layout container, so it serves only as a
        // template for Instantiate and is never counted in layoutItems.
        sampleRow.gameObject.SetActive( false );
        ranking.ContentLayoutContainer.RemoveLayout( sampleRow );
    }

    private void Start()
    {
        // With no tabs, only the connection status runs and the ranking is never filled.
        if ( modeTabs.Count > 0 )
            ModeTabClick( 0 );
        else
            StartCoroutine( ConnectCoroutine( 0 ) );
    }

    private void OnEnable()
    {
        for ( int i = 0; i < modeTabs.Count; i++ )
        {
            // Copying i gives each closure its own index; capturing i directly would leave every
            // handler with the loop's final value.
            int index = i;
            System.Action handler = delegate { ModeTabClick( index ); };
            _tabClickHandlers.Add( handler );
            modeTabs[ i ].OnClick += handler;
        }
    }

    private void OnDisable()
    {
        for ( int i = 0; i < modeTabs.Count && i < _tabClickHandlers.Count; i++ )
        {
            modeTabs[ i ].OnClick -= _tabClickHandlers[ i ];
        }
        _tabClickHandlers.Clear();
        StopAllCoroutines();
    }

    private void ModeTabClick( int index )
    {
        // The chosen tab turns white and its collider is disabled so it cannot be clicked again;
        // every other tab turns gray and clickable.
        modeTabs[ index ].GetComponent<tk2dSprite>().color = Color.white;
        modeTabs[ index ].collider.enabled = false;

        for ( int i = 0; i < modeTabs.Count; i++ )
        {
            if ( index != i )
            {
                modeTabs[ i ].GetComponent<tk2dSprite>().color = Color.gray;
                modeTabs[ i ].collider.enabled = true;
            }
        }

        // Stopping first ends the previous tab's connect and fill, so an older fill cannot keep
        // writing rows after the new one starts.
        StopAllCoroutines();
        StartCoroutine( ConnectCoroutine( index ) );
        StartCoroutine( FillCoroutine( index ) );
    }

    private IEnumerator ConnectCoroutine( int modeIndex )
    {
        status.anchor = TextAnchor.MiddleLeft;
        // The status is left-anchored and shifted so the growing dots do not move the text
        // sideways; the shift is undone once the attempts run out. It is taken from the first
        // position, so a connect that ends early or is stopped does not add to it.
        status.transform.localPosition = _statusPosition - new Vector3( 1.7f * status.scale.x, 0f, 0f );

        status.text = "Connecting";
        // Four checks one second apart: if the service never becomes ready, the text grows to
        // "Connecting...." and after about four seconds the error message replaces it.
        for ( int i = 0; i < 4; i++ )
        {
            if ( DalrilinHighscore.IsReady )
            {
                status.text = string.Empty;
                yield break;
            }
            yield return new WaitForSeconds( 1f );
            status.text += ".";
        }

        status.anchor = TextAnchor.MiddleCenter;
        status.transform.localPosition = _statusPosition;

        status.text = "Can't connect.\r\nCheck your internet connection.";
        // Keeps polling once a second, so the error clears by itself once the service becomes
        // ready.
        while ( !DalrilinHighscore.IsReady )
        {
            yield return new WaitForSeconds( 1f );
        }
        status.text = string.Empty;
    }

    private IEnumerator FillCoroutine( int modeIndex )
    {
        while ( !DalrilinHighscore.IsReady )
        {
            yield return new WaitForSeconds( 1f );
        }

        // For place 3 and score 1200 this joins, with single spaces: place prefix, 3 in
        // playerPlaceColor, back to white, place suffix, score prefix, 1200 in playerScoreColor,
        // back to white, score suffix.
        player.text =
            playerPlacePrefix + " " + InlineColor( playerPlaceColor ) +
            DalrilinHighscore.Mode[modeIndex].Player.Place + InlineColor( Color.white ) + " " +
            playerPlaceSuffix + " " + playerScorePrefix + " " + InlineColor( playerScoreColor ) +
            DalrilinHighscore.Mode[modeIndex].Player.Score + InlineColor( Color.white ) + " " + playerScoreSuffix;
        for ( int i = 0; i < DalrilinHighscore.Mode[modeIndex].Ranking.Count; i++ )
        {
            tk2dUILayout row, rowClone;
            // A new row is cloned only when index i is past the rows already in the container;
            // otherwise the existing row is reused and its texts overwritten.
            if ( i >= ranking.ContentLayoutContainer.layoutItems.Count )
            {
                rowClone = Instantiate( sampleRow ) as tk2dUILayout;
                rowClone.gameObject.SetActive( true );
                rowClone.name = "Row" + (i + 1);
                rowClone.transform.parent = ranking.transform;
                rowClone.transform.localPosition = Vector3.zero;
                ranking.ContentLayoutContainer.AddLayoutAtIndex( rowClone, tk2dUILayoutItem.FixedSizeLayoutItem(), i );
                row = rowClone;
            }
            else
            {
                row = ranking.ContentLayoutContainer.layoutItems[i].layout;
            }

            // Each row's children must be named exactly as columnPlace, columnName and
            // columnScore, or Find returns null and GetComponent throws. Places are 1-based, so
            // the first row reads "1.".
            row.transform.Find( columnPlace ).GetComponent<tk2dTextMesh>().text =
                (i + 1) + ".";
            row.transform.Find( columnName ).GetComponent<tk2dTextMesh>().text =
                DalrilinHighscore.Mode[modeIndex].Ranking[i].Username;
            row.transform.Find( columnScore ).GetComponent<tk2dTextMesh>().text =
                DalrilinHighscore.Mode[modeIndex].Ranking[i].Score.ToString();

            // Yields one frame per row, so a long ranking fills gradually rather than in a single
            // frame.
            yield return null;
        }

        // Rows left over from a longer ranking are removed, so no row shows another mode's data.
        while ( ranking.ContentLayoutContainer.layoutItems.Count > DalrilinHighscore.Mode[modeIndex].Ranking.Count )
        {
            tk2dUILayout extra = ranking.ContentLayoutContainer.layoutItems[ranking.ContentLayoutContainer.layoutItems.Count - 1].layout;
            ranking.ContentLayoutContainer.RemoveLayout( extra );
            Destroy( extra.gameObject );
        }
    }

    /// <summary>
    /// Returns "^C" followed by red, green, blue and alpha as two uppercase hex digits each;
    /// Color.white becomes "^CFFFFFFFF". The Color argument is converted to Color32, so each
    /// channel runs from 0 to 255.
    /// </summary>
    private string InlineColor( Color32 color )
    {
        return string.Format( "^C{0}{1}{2}{3}",
                              color.r.ToString( "X2" ),
                              color.g.ToString( "X2" ),
                              color.b.ToString( "X2" ),
                              color.a.ToString( "X2" ) );
    }
}
