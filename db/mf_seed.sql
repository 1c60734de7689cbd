-- MF seed: two AMCs, schemes on RTA and BSE, clients, and one stored SIP order.
INSERT INTO exchange VALUES (1, 'RTA', 1), (2, 'NSE', 0), (3, 'BSE', 1);
INSERT INTO amc VALUES ('MF01', 'Alpha Mutual Fund'), ('MF02', 'Beta Mutual Fund');

-- ALPHAEQ has derived plans; ALPHALIQ and BETABOND do not.
INSERT INTO scheme VALUES
    (204040, 1, 'MF01', 'Alpha Equity Fund - Growth', 'ALPHAEQ', 'G', 'Growth', 'Yes', 'CAMS', 'Green', '#2E7D32', 'DP', 45.1234, '2026-12-11'),
    (204041, 1, 'MF01', 'Alpha Equity Fund - Dividend', 'ALPHAEQ', 'D', 'Dividend', 'Yes', 'CAMS', 'Blue', '#1565C0', 'DP', 18.5000, '2026-12-11'),
    (204040, 3, 'MF01', 'Alpha Equity Fund - Growth', 'ALPHAEQ', 'G', 'Growth', 'Yes', 'CAMS', 'Green', '#2E7D32', 'DP', 45.1234, '2026-12-11'),
    (204041, 3, 'MF01', 'Alpha Equity Fund - Dividend', 'ALPHAEQ', 'D', 'Dividend', 'Yes', 'CAMS', 'Blue', '#1565C0', 'DP', 18.5000, '2026-12-11'),
    (204050, 1, 'MF01', 'Alpha Liquid Fund - Growth', 'ALPHALIQ', 'G', 'Growth', 'No', 'CAMS', 'Green', '#2E7D32', 'P', 1020.7500, '2026-12-11'),
    (204051, 1, 'MF01', 'Alpha Liquid Fund - Dividend', 'ALPHALIQ', 'D', 'Dividend', 'No', 'CAMS', 'Blue', '#1565C0', 'P', 1001.2000, '2026-12-11'),
    (305010, 1, 'MF02', 'Beta Bond Fund - Growth', 'BETABOND', 'G', 'Growth', 'No', 'KARVY', 'Green', '#2E7D32', 'D', 12.3400, '2026-12-10');
INSERT INTO xplaza_scheme VALUES ('XP1', 204040), ('XP1', 204041), ('XP1', 204050), ('XP1', 204051), ('XP1', 305010), ('XP2', 305010);

INSERT INTO purchase_setting VALUES
    (204040, 1, 5000, 1, 1000, 1), (204040, 3, 5000, 1, 1000, 1), (204041, 1, 5000, 1, 1000, 1),
    (204050, 1, 1000, 1, 500, 1), (305010, 1, 10000, 100, 5000, 100);
INSERT INTO redeem_setting VALUES (204040, 1, 500, 1, 10, 0.001), (204040, 3, 500, 1, 10, 0.001), (204041, 1, 500, 1, 10, 0.001);
INSERT INTO systematic_setting VALUES
    (204040, 1, 'SIP', 'M', '1,5,10,15,20,25', 1000, 6), (204040, 1, 'SIP', 'Q', '', 3000, 4),
    (204040, 1, 'STP', 'M', '', 1000, 6), (204040, 1, 'SWP', 'M', '', 500, 6),
    (204040, 3, 'SIP', 'M', '', 1000, 6), (204040, 3, 'SIP', 'D', '', 100, 20);

-- C1001 active with folios; C1002 inactive; C1003 without the mutual-fund product (2); ADMIN1 signs in on the admin site.
INSERT INTO users VALUES
    ('C1001', 'G1', 'U1001', 'XP1', 'Asha', 'Rao', true, true, 'DP', 1, 'IN30012345678901'),
    ('C1002', 'G1', 'U1002', 'XP1', 'Ravi', 'Kumar', false, false, 'P', 0, ''),
    ('C1003', 'G1', 'U1003', 'XP1', 'Meena', 'Shah', true, false, 'D', 0, ''),
    ('ADMIN1', 'ADMIN', 'U9001', 'XP1', 'Admin', 'User', true, false, '', 0, '');
INSERT INTO client_product VALUES ('C1001', 'G1', 1), ('C1001', 'G1', 2), ('C1002', 'G1', 2), ('C1003', 'G1', 1);
INSERT INTO client_exchange VALUES ('C1001', 'G1', 1, true), ('C1001', 'G1', 3, false);
INSERT INTO folio VALUES ('F1001/1', 'C1001', 'G1', 'MF01', 'P'), ('F1001/2', 'C1001', 'G1', 'MF01', 'D'), ('F2001', 'C1001', 'G1', 'MF02', 'P');
INSERT INTO holding VALUES ('F1001/1', 204040, 120.5), ('F1001/2', 204041, 50), ('F2001', 305010, 80);
INSERT INTO euin VALUES ('C1001', 'G1', 1, 'E123456', 1), ('C1001', 'G1', 3, 'E654321', 0);
INSERT INTO bank VALUES ('C1001', 'G1', 'BANK01', '50100012345', 'First Bank', true), ('C1001', 'G1', 'BANK02', '00020045678', 'Second Bank', false);
INSERT INTO brokerage VALUES ('C1001', 'G1', 1, 0.5, 0);
INSERT INTO mandate VALUES ('C1001', 'G1', 'ISIP', 'MND001', 25000), ('C1001', 'G1', 'XSIP', 'MND002', 10000);

-- Order 1: a monthly SIP of C1001.
INSERT INTO orders (lastupdatetime, xplazastatus, oeuimode, userid, groupid, allocationmode, foliono, exchangecode, schemecode, amccode,
    transactiontype, remarks, transactionmode, amount, units, frequency, enrolmentperiod, remainingdues, startingdate, sipinitialorder,
    ordertype, triggertype, autofundallocation, euincode, euindeclaration)
VALUES ('2026-12-01 10:00:00.000000', 'N', 'C', 'C1001', 'G1', 'P', 'F1001/1', 1, '204040', 'MF01',
    'SIP', 'monthly SIP', '0', 2000, 0, 'M', 12, 11, '10-01-2027', true, 'NORMAL', '', 0, 'E123456', 'Y');
