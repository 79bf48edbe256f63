-- A year-114 application of two decision lines: line 1 with 20000 prepaid, line 2 with 15000
-- prepaid and an estimate of 18000. User 1 has a right on menu M01.
INSERT INTO sysMenuBase VALUES ('M01', 1, 'A');
INSERT INTO codPlanCode VALUES (114, 'P1', '計畫一'), (114, 'P2', '計畫二'), (115, 'P9', '計畫九');
INSERT INTO codDepartName VALUES ('U1', '第一科'), ('U2', '第二科');
INSERT INTO tsbApply (tsbYear, tsbApplyNo, tsbTrustSubsidyName, tsbPlanCode, tsbApplyWordNum, tsbWorkUnitNo, tsbWorkUserNo, tsbMoney)
  VALUES (114, 1, '甲協會', 'P1', '字第001號', 'U1', 'W1', 50000);
INSERT INTO tsbDecide (tsbYear, tsbApplyNo, tsbDecideNo, tsbDecideDate, tsbMoney) VALUES (114, 1, 1, '2025-06-01', 50000);
INSERT INTO tsbApplyDtl (tsbYear, tsbApplyNo, tsbApplySeq, tsbMoney) VALUES (114, 1, 1, 25000), (114, 1, 2, 25000);
INSERT INTO tsbDecideDtl (tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbPayeeName, tsbMoney, tsbCaseKind)
  VALUES (114, 1, 1, 1, 1, '王小明', 25000, '1'), (114, 1, 2, 1, 2, '李小華', 25000, '0');
INSERT INTO tsbPrePay (tsbYear, tsbApplyNo, tsbDecideNo, tsbPrePayYear, tsbPrePayNo, tsbMoney) VALUES (114, 1, 1, 114, 1, 35000);
INSERT INTO tsbPrePayDtl (tsbYear, tsbPrePayYear, tsbPrePayNo, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbMoney)
  VALUES (114, 114, 1, 1, 1, 1, 1, 20000), (114, 114, 1, 1, 2, 1, 2, 15000);
INSERT INTO tsbEstimate (tsbYear, tsbEstimateNo, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbEstimateMoney)
  VALUES (114, 1, 1, 2, 1, 2, 18000);
