/*
 * Keeps the player's score: chain hits and tricks add to scoreBank, and when a bank is pending and
 * no transfer is running, Update starts AccumulateScore, which waits displayLength seconds, moves
 * the bank into currentScore and labels the amount. FormChain counts hits and restarts ChainBuild,
 * whose draining meter ends the chain. FormTrick banks points directly or through BuildScore.
 * Start sets the static current reference, and each public entry does nothing until the game
 * session starts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
  private Player playerInf;
  private PlayerHoverBoard playerHov;
  [Header("Overall Score")]
  public int currentScore;
  public int scoreBank;
  public Text scoreText;
  [Header("Tally")]
  public int copsKilled;
  public int citizensKilled;
  public int destructiblesKilled;
  public int creepsKilled;
  public AudioSource aSrc;
  [Header("Hierarchy Logos")]
  public Text comboNameText;
  public Text comboPointText;
  public Animator comboDisplayAnim;
  public Color chainColor;
  public Color normalColor;
  public Image chainMeter;
  public bool isBankingScore;
  public bool applyScore;
  public int currentChain;
  public bool isChaining;
  public float chainRate = 0.1f;
  public float displayLength = 1.2f;
  private float rateHold;
  private int incomingScore;
  private bool isBuildingScore;
  private Coroutine buildRoutine;
  public static ScoreManager current;

  private void Start()
  {
    ScoreManager.current = this;
    this.playerInf = Player.current;
    this.playerHov = this.playerInf.playerHov;
    this.chainMeter.fillAmount = 0.0f;
  }

  private void Update()
  {
    if (!GameManager.instance.gameSessionStarted)
      return;
    GameManager.instance.currentStageScore = this.currentScore;
    this.comboPointText.text = "+" + this.scoreBank;
    this.scoreText.text = this.currentScore.ToString();
    if (this.isBankingScore || this.scoreBank <= 0)
      return;
    // AccumulateScore sets isBankingScore before its first yield, and StartCoroutine runs it up to
    // that yield at once, so the next frame does not start a second copy.
    this.StartCoroutine("AccumulateScore");
  }

  public void FormChain()
  {
    if (!GameManager.instance.gameSessionStarted)
      return;
    this.incomingScore = 0;
    // isBankingScore stays true after this stop, so Update won't restart the transfer until
    // ChainBuild ends or FormTrick clears the flag.
    this.StopCoroutine("AccumulateScore");
    this.StopCoroutine("ChainBuild");
    this.isChaining = false;
    ++this.currentChain;
    // The first hit of a chain banks 5, and from the second hit on it banks ten per link; the
    // third hit shows "3 Chain!! (+30)" and plays the pickup sound.
    if (this.currentChain < 2)
    {
      this.comboNameText.text = "1 Hit! (+5)";
      this.scoreBank += 5;
    }
    else
    {
      if (this.currentChain > 2)
        AudioManager.instance.Play("exppickup");
      this.comboNameText.color = this.chainColor;
      this.comboNameText.text = this.currentChain.ToString() + " Chain!! (+" + (this.currentChain * 10) + ")";
      this.scoreBank += this.currentChain * 10;
    }
    if (this.isChaining)
      return;
    this.StartCoroutine("ChainBuild");
  }

  private IEnumerator ChainBuild()
  {
    this.isChaining = true;
    this.chainMeter.fillAmount = 1f;
    // Drops 0.008 every chainRate seconds, which is about 125 steps or roughly 12.5 seconds at the
    // default 0.1.
    while (this.chainMeter.fillAmount > 0.0f)
    {
      this.chainMeter.fillAmount -= 0.008f;
      yield return new WaitForSeconds(this.chainRate);
    }
    this.currentChain = 0;
    this.isChaining = false;
    this.isBankingScore = false;
    this.chainMeter.fillAmount = 0.0f;
    this.comboNameText.color = this.normalColor;
  }

  public void FormTrick(string trickName, int score, float scoreRate)
  {
    if (!GameManager.instance.gameSessionStarted)
      return;
    this.incomingScore = 0;
    this.StopCoroutine("AccumulateScore");
    if (this.isChaining)
      this.chainMeter.fillAmount += 0.003f;
    this.comboNameText.text = trickName + " (+" + score + ")";
    // A trick with a different rate cancels the running BuildScore, so the new score can start a
    // fresh build.
    if (scoreRate != this.rateHold)
    {
      this.isBuildingScore = false;
      if (this.buildRoutine != null)
        this.StopCoroutine(this.buildRoutine);
    }
    this.rateHold = scoreRate;
    if (scoreRate == 0.0f)
      this.scoreBank += score;
    else if (!this.isBuildingScore)
      this.buildRoutine = this.StartCoroutine(this.BuildScore(score, scoreRate));
    this.isBankingScore = false;
  }

  /// <summary>
  /// The loop runs once: the full score is banked at once, then isBuildingScore stays true for rate
  /// seconds, and same-rate tricks during that time bank nothing.
  /// </summary>
  private IEnumerator BuildScore(int score, float rate)
  {
    this.isBuildingScore = true;
    this.incomingScore = score;
    this.scoreBank += this.incomingScore;
    while (this.incomingScore > 0)
    {
      yield return new WaitForSeconds(rate);
      this.incomingScore = 0;
    }
    this.isBuildingScore = false;
  }

  private IEnumerator AccumulateScore()
  {
    int scoreCheck = this.scoreBank;
    this.comboDisplayAnim.SetBool("isOn", true);
    this.isBankingScore = true;
    yield return new WaitForSeconds(this.displayLength);
    while (this.scoreBank > 0)
    {
      ++this.currentScore;
      --this.scoreBank;
      // Points move one per yield until more than 300 remain, then the rest moves at once; a bank
      // of 400 moves 1 and then 399.
      if (this.scoreBank > 300)
      {
        this.currentScore += this.scoreBank;
        this.scoreBank = 0;
      }
      yield return new WaitForSeconds(0.0001f);
    }
    // The label uses the bank amount from the start of the transfer.
    if (scoreCheck < (int) ScoreSet.midrange)
      this.comboNameText.text = "Ok!";
    if (scoreCheck >= (int) ScoreSet.midrange)
      this.comboNameText.text = "Good!";
    // Later checks override earlier ones, so the highest threshold passed wins: 350 ends on
    // "Nice!" and exactly 300 on "Good!".
    if (scoreCheck > (int) ScoreSet.decent)
      this.comboNameText.text = "Nice!";
    if (scoreCheck > (int) ScoreSet.high)
      this.comboNameText.text = "Awesome!!";
    if (scoreCheck > (int) ScoreSet.insane)
      this.comboNameText.text = "Devious Chang...";
    yield return new WaitForSeconds(0.6f);
    this.comboDisplayAnim.SetBool("isOn", false);
    this.isBankingScore = false;
  }

  public enum ScoreSet
  {
    low = 0,
    midrange = 100,
    decent = 300,
    high = 500,
    insane = 800,
  }
}
