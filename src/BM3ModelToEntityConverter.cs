/*
 * Maps one board result model onto a new database BoardResult entity, resolving the section letter
 * to its key through a caller-supplied lookup and copying the other fields across one to one. A
 * failed section lookup is written to the shared static logger and raised as an ArgumentException,
 * so an unknown section never yields an entity.
 */
using BellaLin.Bridgemate3.DapperGeneralSupport.Models;
using BellaLin.Bridgemate3.Infrastructure.Models;
using BellaLin.Framework.Net5.Interfaces;
using BellaLin.Framework.Net5.Logging;
using BM3Infrastructure.Enums;
using System;
using System.Collections.Generic;
// ReSharper disable UnusedMember.Local

namespace BellaLin.Bridgemate3.DapperGeneralSupport
{
    public class BM3ModelToEntityConverter
    {
        /// <summary>
        /// Static, so every converter instance shares this one logger.
        /// </summary>
        protected static ILoggingService Logger = LoggingProvider.GetLogger("ErrLog.log");
        /// <summary>
        /// Converts a BoardResult BM3 Model to a storeable BM3Entity/Database BoardResult instance
        /// </summary>
        /// <param name="inputBoardResultModel">Input BM3 Model</param>
        /// <param name="inverseSectionMapping">Lookup between strsection and PK ID</param>
        /// <returns>Converted BoardResult</returns>
        public BoardResult ConvertBoardResult(BoardResultModel inputBoardResultModel, 
            Dictionary<string, (int, WinnersType, bool)> inverseSectionMapping)
        {
            var result = new BoardResult();
            try
            {
                // Only the first tuple element, the section key, is read here. A letter that is
                // absent from the map, or a null letter, makes the lookup throw.
                result.Section_Id = inverseSectionMapping[inputBoardResultModel.SectionLetterId].Item1;
            }
            catch(Exception ex)
            {
                Logger.Error(ex);
                // The original exception goes only to the log; callers see just the section letter
                // in this message.
                throw new ArgumentException($"unknown sectionletter '{inputBoardResultModel.SectionLetterId}'");
            }
            result.TableNumber = inputBoardResultModel.TableNumberId;
            result.BoardNumber = inputBoardResultModel.BoardId;
            result.RoundNumber = inputBoardResultModel.RoundId;
            result.ScoringSide = inputBoardResultModel.ScoringSide;
            result.PairPlayer = inputBoardResultModel.PairPlayer;
            result.Defender = inputBoardResultModel.Opponent;
            result.PairSwitch = inputBoardResultModel.PairSwitch;
            result.DeclarerDirection = inputBoardResultModel.DeclarerDirection;
            result.Denomination = inputBoardResultModel.Denomination;
            result.Level = inputBoardResultModel.Level;
            result.Stake = inputBoardResultModel.Stake;
            result.Tricks = inputBoardResultModel.Tricks;
            result.ScoringSide = inputBoardResultModel.ScoringSide;
            result.LeadCardSuit = inputBoardResultModel.LeadCardSuit;
            result.LeadCardCard = inputBoardResultModel.LeadCardRank;
            result.Completed = inputBoardResultModel.Complete;
            result.IsDeleted = inputBoardResultModel.IsDeleted;
            // TickId is treated as DateTime ticks (100-nanosecond units counted from year 1). A
            // value of 0 gives DateTime.MinValue, and a value outside the DateTime range throws.
            // Both dates get the same instant.
            result.CreateDate = new DateTime(inputBoardResultModel.TickId);
            result.ModifyDate = new DateTime(inputBoardResultModel.TickId);
            return result;
        }
    }
}
