// Rules of PlayLogic that every step rests on: which move a tap means (facing and the last button
// pressed by hand), which grid cell decides whether the move is correct, and when a move is a turn;
// then what a step shows from them: the guide icons on the buttons and the enemy gauges.
using UnityEngine;
using Xunit;

public class PlayLogicRulesTests : RulesTest
{
    PlayLogic Logic => host.Get<PlayLogic>();
    PlayCharacter Character => host.Get<PlayCharacter>();

    [Fact]
    public void DiscernInput_SameButtonKeepsNewButtonTurns_ByFacing_AndOnlyManualTapsAreRemembered()
    {
        StartToLobby();
        Assert.Equal(PlayCharacter.CharacterState.LookingLeft, Character.State);
        // No button remembered yet (2): looking left, either button is a new one and gives 1.
        Assert.Equal(1, Logic.DiscernInput(0, false));
        Assert.Equal(1, Logic.DiscernInput(1, false));
        Assert.Equal(2, Logic.latestInputDir);
        Assert.Equal(1, Logic.DiscernInput(0, true));
        Assert.Equal(0, Logic.latestInputDir);
        Assert.Equal(0, Logic.DiscernInput(0, false));
        Assert.Equal(1, Logic.DiscernInput(1, false));

        // Looking right (reached by correct taps in a run), the rule is the other way round.
        StartRun();
        for (int i = 0; i < 40 && Character.State != PlayCharacter.CharacterState.LookingRight; i++)
        {
            Tap(true);
        }
        Assert.Equal(PlayCharacter.CharacterState.LookingRight, Character.State);
        int last = Logic.latestInputDir;
        Assert.Equal(1, Logic.DiscernInput(last, false));
        Assert.Equal(0, Logic.DiscernInput(1 - last, false));
        Assert.Equal(last, Logic.latestInputDir);

        // A wrong tap drops the character (neither facing): every tap gives 0, and the button
        // remembered is the last correct one, not the wrong one.
        Run(RightIsCorrect() ? "left" : "right");
        Assert.Equal(PlayCharacter.CharacterState.LoseFooting, Character.State);
        Assert.Equal(last, Logic.latestInputDir);
        Assert.Equal(0, Logic.DiscernInput(0, false));
        Assert.Equal(0, Logic.DiscernInput(1, false));
    }

    [Fact]
    public void DiscernCorrection_Direction1ReadsColumn7_AnyOtherReadsColumn9_BlockOrSubBlock()
    {
        StartToLobby();
        bool[,] blocks = host.Get<PlayBlock>().BlockExist;
        bool[,] subBlocks = host.Get<PlaySubBlock>().SubBlockExist;
        blocks[1, 7] = blocks[1, 9] = subBlocks[1, 7] = subBlocks[1, 9] = false;
        Assert.False(Logic.DiscernCorrection(1));
        Assert.False(Logic.DiscernCorrection(0));

        blocks[1, 7] = true;
        Assert.True(Logic.DiscernCorrection(1));
        Assert.False(Logic.DiscernCorrection(0));

        blocks[1, 7] = false;
        subBlocks[1, 9] = true;
        Assert.False(Logic.DiscernCorrection(1));
        Assert.True(Logic.DiscernCorrection(0));
        Assert.True(Logic.DiscernCorrection(2));

        subBlocks[1, 9] = false;
        subBlocks[1, 7] = true;
        Assert.True(Logic.DiscernCorrection(1));
        blocks[1, 9] = true;
        subBlocks[1, 7] = false;
        Assert.True(Logic.DiscernCorrection(0));
    }

    [Fact]
    public void DiscernTurning_ComparesWithTheLastAcceptedMove_AndTheCharacterFacesAccordingly()
    {
        StartToLobby();
        // Starts at 1; a refused move never becomes the reference.
        Assert.False(Logic.DiscernTurning(1, true));
        Assert.True(Logic.DiscernTurning(0, false));
        Assert.True(Logic.DiscernTurning(0, true));
        Assert.False(Logic.DiscernTurning(0, true));
        Assert.True(Logic.DiscernTurning(1, false));
        Assert.False(Logic.DiscernTurning(0, false));

        // In a run, each correct step turns the character exactly when its move differs from the
        // last accepted one: facing left goes with move 1, facing right with move 0.
        StartToLobby();
        StartRun();
        PlayController play = host.Get<PlayController>();
        for (int i = 0; i < 12; i++)
        {
            PlayCharacter.CharacterState before = Character.State;
            Tap(true);
            Assert.Equal(before != Character.State, play.turn);
            Assert.Equal(play.direction == 1, Character.State == PlayCharacter.CharacterState.LookingLeft);
        }
    }

    [Fact]
    public void Guide_RightPressFacingLeft_TheEnemysSideShowsTheSword_TheOtherKeepsItsMove()
    {
        StartToLobby();
        StartRun();
        Assert.Equal(PlayCharacter.CharacterState.LookingLeft, Character.State);
        bool[,] blocks = host.Get<PlayBlock>().BlockExist;
        bool[,] subBlocks = host.Get<PlaySubBlock>().SubBlockExist;
        blocks[1, 7] = blocks[1, 9] = subBlocks[1, 7] = false;
        subBlocks[1, 9] = host.Get<PlayEnemy>().EnemyExist[1, 9] = true;

        // The same pair as for a block in column 9 with its enemy, and as for this board when the
        // left button is pressed facing right.
        host.Get<PlayButton>().PlaySequence(1);
        Assert.Contains("guide: left button sword, right button left", host.Show());

        // A block in column 7 with its enemy beside a sub block in column 9: as for a block in
        // column 7 alone, the left button keeps its move.
        blocks[1, 7] = host.Get<PlayEnemy>().EnemyExist[1, 7] = true;
        host.Get<PlayEnemy>().EnemyExist[1, 9] = false;
        host.Get<PlayButton>().PlaySequence(1);
        Assert.Contains("guide: left button right, right button sword", host.Show());
    }

    [Fact]
    public void EnemyGauges_StayOverTheirEnemies_WhenATapComesBeforeThePreviousMoveEnds()
    {
        StartToLobby();
        StartRun();
        RectTransform canvas = Table.trackingCanvas;
        for (int i = 0; i < 150 && Logic.State != PlayLogic.GameState.End; i++)
        {
            // Two taps one frame apart: the second comes while the gauges' 0.08 s move still runs.
            if (host.Execute(RightIsCorrect() ? "right" : "left").Length == 0)
            {
                host.Execute(RightIsCorrect() ? "right" : "left");
            }
            for (int g = 0; g < Table.shownEnemyGui.Count; g++)
            {
                Vector3 enemy = Table.shownEnemy[g].transform.position - canvas.position;
                Vector3 gauge = Table.shownEnemyGui[g].GetComponent<RectTransform>().localPosition;
                Assert.InRange(gauge.x - enemy.x, -1.5f, 1.5f);
                Assert.InRange(gauge.y - enemy.y, -0.3f, 2.7f);
            }
            host.Wait(0.3f);
        }
    }
}
