-- Log of every inbound and outbound call of the service (DAL.cs).
CREATE DATABASE IF NOT EXISTS juspay_autodebit;
CREATE USER IF NOT EXISTS 'juspay'@'localhost' IDENTIFIED BY 'juspay';
CREATE USER IF NOT EXISTS 'juspay'@'127.0.0.1' IDENTIFIED BY 'juspay';
GRANT ALL PRIVILEGES ON juspay_autodebit.* TO 'juspay'@'localhost';
GRANT ALL PRIVILEGES ON juspay_autodebit.* TO 'juspay'@'127.0.0.1';
USE juspay_autodebit;

CREATE TABLE IF NOT EXISTS TPA_ServiceLog (
  ServiceId INT AUTO_INCREMENT PRIMARY KEY,
  RequestUri VARCHAR(500),
  RequestMessage LONGTEXT,
  ResponseMessage LONGTEXT,
  RequestDate DATETIME DEFAULT CURRENT_TIMESTAMP,
  ResponseDate DATETIME NULL
);

DELIMITER //
CREATE OR REPLACE PROCEDURE sp_TPA_InsertServiceLog(IN RequestUri VARCHAR(500), IN RequestMessage LONGTEXT)
BEGIN
  INSERT INTO TPA_ServiceLog (RequestUri, RequestMessage) VALUES (RequestUri, RequestMessage);
  SELECT LAST_INSERT_ID();
END //

CREATE OR REPLACE PROCEDURE SP_UpdateLogs(IN Id INT, IN ResMessage LONGTEXT)
BEGIN
  UPDATE TPA_ServiceLog SET ResponseMessage = ResMessage, ResponseDate = NOW() WHERE ServiceId = Id;
END //
DELIMITER ;
